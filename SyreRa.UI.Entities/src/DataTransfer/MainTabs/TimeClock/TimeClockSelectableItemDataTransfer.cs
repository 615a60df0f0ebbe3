/*
 * Carries one chosen time clock item and its kind, plus a flag fixed at construction.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock
{
    public class TimeClockSelectableItemDataTransfer
    {
        /// <summary>
        /// IsFromAddEditEntryPage is get-only, so this constructor is the only place it is set, and
        /// it is false when the argument is omitted.
        /// </summary>
        public TimeClockSelectableItemDataTransfer(bool isFromEntryDetailsPage = false)
        {
            IsFromAddEditEntryPage = isFromEntryDetailsPage;
        }

        public bool IsFromAddEditEntryPage { get; }

        public SelectableItemDisplayModel SelectedItem { get; set; }

        public TimeClockSelectableItemType TimeClockSelectableItemType { get; set; }
    }
}
