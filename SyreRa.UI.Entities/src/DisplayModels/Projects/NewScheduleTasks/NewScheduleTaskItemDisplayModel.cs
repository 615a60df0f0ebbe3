/*
 * Extends the three-row default item with schedule task data and offers the finish date and
 * display status together as one bindable value.
 */
using System;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks
{
    public class NewScheduleTaskItemDisplayModel : DefaultThreeRowDisplayModel
    {
        public int SequenceNumber { get; set; }
        public TaskItemState TaskItemState { get; set; }
        public DateTime FinishDate { get; set; }
        public UserType UserType { get; set; }
        public TaskItemDisplayStatus TaskItemDisplayStatus { get; set; }
        public string StatusName { get; set; }

        /// <summary>
        /// A new Tuple is built on every read, so two reads hold equal values but are different
        /// instances.
        /// </summary>
        public Tuple<DateTime, TaskItemDisplayStatus> FinishDateWithDisplayStatus => new Tuple<DateTime, TaskItemDisplayStatus>(FinishDate, TaskItemDisplayStatus);
    }
}
