/*
 * Identifies a task item for a detail page by task id, item type and project id, with its start
 * and finish dates.
 */
using SyreRa.Core.Entities.Enums;
using System;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks
{
    public class TaskItemDetailDataTransfer
    {
        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        public int TaskId { get; set; }

        public ItemType TaskItemType { get; set; }

        public int ProjectId { get; set; }
    }
}
