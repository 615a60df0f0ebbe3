/*
 * Holds a schedule task detail row on the two-row default item that carries an assignee id, media,
 * avatar, confirmation and selection data. ConfirmationType and IsSelected raise PropertyChanged
 * on every set, so bound views follow changes to them. The other auto-properties are read only
 * when the binding reads them.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks
{
    public class ScheduleTaskDetailListItemDisplayModel : DefaultTwoRowDisplayModel
    {
        private ScheduleTaskAssigneeConfirmationType _confirmationType;
        private bool _isSelected;

        public string MainImageSource { get; set; }

        public System.DateTime MediaUploadDate { get; set; }

        public SpecialFileType SpecialFileType { get; set; }
        public string AvatarText { get; set; }
        public ScheduleTaskAssigneeConfirmationType ConfirmationType
        {
            get => _confirmationType;
            set
            {
                _confirmationType = value;

                OnPropertyChanged(nameof(ConfirmationType));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;

                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public int AssigneeId { get; set; }
        public TaskItemState TaskItemState { get; set; }
    }
}
