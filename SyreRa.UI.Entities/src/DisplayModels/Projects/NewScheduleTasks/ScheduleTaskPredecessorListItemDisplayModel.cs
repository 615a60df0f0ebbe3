/*
 * Holds a schedule task predecessor row on the three-row default item, with media, avatar,
 * assignee and progress data. Only ConfirmationType and IsSelected raise PropertyChanged, so only
 * changes to those two reach views after binding.
 */
using System;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks
{
    public class ScheduleTaskPredecessorListItemDisplayModel : DefaultThreeRowDisplayModel
    {
        private ScheduleTaskAssigneeConfirmationType _confirmationType;
        private bool _isSelected;

        public string MainImageSource { get; set; }

        public DateTime MediaUploadDate { get; set; }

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

        public DateTime FinishDate { get; set; }
        public int PercentComplete { get; set; }

        /// <summary>
        /// The flag is true while PercentComplete is below 100: 99 gives true, while 100 or 120
        /// give false. A fresh Tuple is built on each read.
        /// </summary>
        public Tuple<DateTime, bool> FinishDateWithDisplayStatus => new Tuple<DateTime, bool>(FinishDate, PercentComplete < 100);

    }
}
