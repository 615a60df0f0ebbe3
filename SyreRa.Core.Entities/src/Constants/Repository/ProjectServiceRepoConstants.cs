/*
 * Document ids for project data. Two fixed ids cover the project lists. The per-project ids join a
 * prefix, an underscore and the project id, so project 42 gives "projectOverviewDocument_42".
 */
namespace SyreRa.Core.Entities.Constants.Repository
{
    public static class ProjectServiceRepoConstants
    {
        /// <summary>
        /// Fixed ids with no project part. Contractors and everyone else get separate list
        /// documents under distinct keys.
        /// </summary>
        public const string ContractorProjectListDocumentId = "pl_001";
        public const string NonContractorProjectListDocumentId = "pl_002";

        /// <summary>
        /// Each prefix is private and reached only through its Get method. Changing a prefix
        /// changes the key, so documents stored under the old key are no longer found.
        /// </summary>
        const string ProjectInfoDocumentId = "projectInfoDocument";
        const string ProjectOverviewDocumentId = "projectOverviewDocument";
        const string ProjectMilestonesDocumentId = "projectMilestonesDocument";
        const string ProjectClientPermissionsDocumentId = "projectClientPermissionsDocument";
        const string ProjectStatusIndicatorCountDocumentId = "projectStatusIndicatorCountDocument";

        public static string GetProjectOverviewDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ProjectOverviewDocumentId, projectId);
        }

        public static string GetProjectMilestonesDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ProjectMilestonesDocumentId, projectId);
        }

        public static string GetProjectInfoDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ProjectInfoDocumentId, projectId);
        }

        public static string GetProjectClientPermissionsDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ProjectClientPermissionsDocumentId, projectId);
        }

        public static string GetProjectStatusIndicatorCountDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ProjectStatusIndicatorCountDocumentId, projectId);
        }
    }
}
