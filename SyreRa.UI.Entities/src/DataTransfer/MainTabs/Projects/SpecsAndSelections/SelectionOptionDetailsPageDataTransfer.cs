/*
 * Identifies one selection option for a details page by selection and option ids, selection name
 * and option number, with declined and open-ended flags.
 */
namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections
{
    public class SelectionOptionDetailsPageDataTransfer
    {
        public int SelectionId { get; set; }

        public int SelectionOptionId { get; set; }

        public string SelectionName { get; set; }

        public int OptionNumber { get; set; }

        public bool IsDeclinedOption { get; set; }

        public bool IsOpenEndedChoice { get; set; }
    }
}
