/*
 * Single-row list item data; it inherits ObservableObject, but none of its auto-properties raise
 * PropertyChanged when assigned.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultOneRowDisplayModel : ObservableObject
    {
        public int ItemId { get; set; }

        public string PrimaryText { get; set; }

        public string IconImageSource { get; set; } = string.Empty;

        public string ChevronText { get; set; }

        public bool IsRowSeparatorVisible { get; set; } = true;
    }
}
