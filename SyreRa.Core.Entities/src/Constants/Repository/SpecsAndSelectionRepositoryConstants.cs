/*
 * Builds the document ids for a project's selection lists and the relative local paths of
 * selection and option files. Selections use the sas_003 folders and options use sas_004, each
 * split into Main and Thumbnails. A selection and an option with the same id therefore never share
 * a directory.
 */
namespace SyreRa.Core.Entities.Constants.Repository
{
    public static class SpecsAndSelectionRepositoryConstants
    {
        /// <summary>
        /// These two keep their placeholder inside the constant and are formatted directly, so
        /// project 12 gives "sas_001_12" and "sas_002_12".
        /// </summary>
        const string SpecsAndSelectionsBasicInfoListDocumentId = "sas_001_{0}";
        const string SpecsAndSelectionsDetailListDocumentId = "sas_002_{0}";
        const string SpecAndSelectionDetailThumbnailLocalFilePath = "sas_003_Files/Thumbnails";
        const string SpecAndSelectionDetailMainFilePath = "sas_003_Files/Main";

        const string SpecAndSelectionOptionsMainFilePath = "sas_004_Files/Main";
        const string SpecAndSelectionOptionsThumbnailFilePath = "sas_004_Files/Thumbnails";

        public static string GetSpecsAndSelectionBasicInfoListDocumentId(int projectId)
        {
            return string.Format(SpecsAndSelectionsBasicInfoListDocumentId, projectId);
        }

        public static string GetSpecsAndSelectionDetailsListDocumentId(int projectId)
        {
            return string.Format(SpecsAndSelectionsDetailListDocumentId, projectId);
        }

        /// <summary>
        /// The id is joined to the last folder name rather than placed below it: selection 7 gives
        /// "sas_003_Files/Main_7".
        /// </summary>
        public static string GetSpecsAndSelectionDetailsMainFilePathDirectory(int selectionId)
        {
            return string.Format("{0}_{1}", SpecAndSelectionDetailMainFilePath, selectionId);
        }

        /// <summary>
        /// Adds the file id as the file name under that directory: selection 7 with file 30 gives
        /// "sas_003_Files/Main_7/30". The separator is always '/', on every platform.
        /// </summary>
        public static string GetSpecsAndSelectionDetailsMainFileCompletePath(int selectionId, int userFileId)
        {
            var specAndSelectionDetailImageLocalFilePath = GetSpecsAndSelectionDetailsMainFilePathDirectory(selectionId);
            return string.Format("{0}/{1}", specAndSelectionDetailImageLocalFilePath, userFileId);
        }

        /// <summary>
        /// Thumbnail counterpart: selection 7 gives "sas_003_Files/Thumbnails_7", so a file's main
        /// and thumbnail copies can both be named by its id.
        /// </summary>
        public static string GetSpecsAndSelectionDetailsThumbnailFilePathDirectory(int selectionId)
        {
            return string.Format("{0}_{1}", SpecAndSelectionDetailThumbnailLocalFilePath, selectionId);
        }

        public static string GetSpecsAndSelectionDetailsThumbnailFileCompletePath(int selectionId, int userFileId)
        {
            var specAndSelectionDetailThumbnailLocalFilePath = GetSpecsAndSelectionDetailsThumbnailFilePathDirectory(selectionId);
            return string.Format("{0}/{1}", specAndSelectionDetailThumbnailLocalFilePath, userFileId);
        }

        /// <summary>
        /// Options follow the same pattern under sas_004: option 7 gives "sas_004_Files/Main_7",
        /// and file 30 under it gives "sas_004_Files/Main_7/30".
        /// </summary>
        public static string GetSpecsAndSelectionOptionsMainFilePathDirectory(int optionId)
        {
            return string.Format("{0}_{1}", SpecAndSelectionOptionsMainFilePath, optionId);
        }

        public static string GetSpecsAndSelectionOptionsMainFileCompletePath(int optionId, int userFileId)
        {
            var specAndSelectionOptionsMainFilePath = GetSpecsAndSelectionOptionsMainFilePathDirectory(optionId);
            return string.Format("{0}/{1}", specAndSelectionOptionsMainFilePath, userFileId);
        }

        public static string GetSpecsAndSelectionOptionsThumbnailFilePathDirectory(int optionId)
        {
            return string.Format("{0}_{1}", SpecAndSelectionOptionsThumbnailFilePath, optionId);
        }

        public static string GetSpecsAndSelectionOptionsThumbnailFileCompletePath(int optionId, int userFileId)
        {
            var specAndSelectionOptionsThumbnailFilePath = GetSpecsAndSelectionOptionsThumbnailFilePathDirectory(optionId);
            return string.Format("{0}/{1}", specAndSelectionOptionsThumbnailFilePath, userFileId);
        }
    }
}
