/*
 * Extends the selectable item model with avatar and assignee data; only ConfirmationType raises
 * PropertyChanged, through the inherited OnPropertyChanged.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class SelectableUserDisplayModel : SelectableItemDisplayModel
    {
        ScheduleTaskAssigneeConfirmationType _confirmationType;

        public string ThumbnailUrl { get; set; }

        public string AvatarText { get; set; }

        public ScheduleTaskAssigneeConfirmationType ConfirmationType
        {
            get => _confirmationType;
            // Notifies on every assignment, so a bound confirmation indicator refreshes even when
            // the same value is set again.
            set
            {
                _confirmationType = value;
                OnPropertyChanged();
            }
        }

        public int AssigneeId { get; set; }

        public string EmptyPlaceHolderText { get; set; }

        public string ItemType { get; set; }

        public bool IsEmpty { get; set; }
    }
}
