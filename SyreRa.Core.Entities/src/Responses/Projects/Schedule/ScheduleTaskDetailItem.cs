/*
 * Holds the full view of one schedule task: dates, work days, percent complete, sequence number,
 * public and private notes, assignments, predecessors, attachments and comments. It also carries
 * the permission flags and the project-state fields, project status and draft mode, that come with
 * the task.
 */
using System;
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Shared.TaskAssignments;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleTaskDetailItem
    {
        public bool CanMarkScheduleTasksCompletePermission { get; set; }
        public bool CanUpdateSchedulePermission { get; set; }
        public int CommentCount { get; set; }
        public Comment LatestComment { get; set; }
        public string PrivateNote { get; set; }
        public string PublicNote { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime FinishDate { get; set; }
        
        /// <summary>
        /// Json.NET fills TaskId from the payload key TaskOID.
        /// </summary>
        [JsonProperty("TaskOID")]
        public int TaskId { get; set; }
        
        public List<TaskAssignment> TaskAssignmentList { get; set; }
        public List<ScheduleTaskPredecessor> PredecessorList { get; set; }
        public string TaskName { get; set; }
        public int PercentComplete { get; set; }
        public int WorkDays { get; set; }
        public ProjectStatus ProjectStatus { get; set; }
        public bool IsScheduleInDraftMode { get; set; }
        /// <summary>
        /// Only the attachment list starts empty; TaskAssignmentList, PredecessorList and
        /// LatestComment stay null unless they are sent.
        /// </summary>
        public List<FileAttachment> FileAttachmentList { get; set; } = new List<FileAttachment>();
        public int SequenceNumber { get; set; }
        public DateTime PublishedDate { get; set; }
    }
}
