/*
 * Holds the left and right texts of a row header.
 */
namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultRowHeaderDisplayModel
    {
        public string LeftHeaderText { get; set; }

        public string RightHeaderText { get; set; }
    }
}
