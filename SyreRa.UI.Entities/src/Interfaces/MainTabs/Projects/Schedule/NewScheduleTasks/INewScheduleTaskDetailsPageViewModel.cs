/*
 * Describes a schedule task details page. It holds draft-mode and permission flags, and commands
 * for predecessors, editing, photo upload, comments, completion and progress. It also holds the
 * latest comment with its attachments, plus the task's name, notes, dates, work days, percent
 * complete, assignees and predecessors. Core types, a Comment response and a DateFormat enum, sit
 * beside UI display models here.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public interface INewScheduleTaskDetailsPageViewModel : INavigatingViewModel
    {
        // general and toolbar item properties
        bool IsScheduleInDraftMode { get; set; }
        bool CanEditScheduleTask { get; set; }
        bool CanMarkScheduleTasksComplete { get; set; }
        bool IsScheduleTaskDetailsVisible { get; set; }

        // commands
        ICommand NavigateToAddPredecessor { get; }
        ICommand NavigateToEditPredecessor { get; }
        ICommand NavigateToAddEditScheduleTask { get; }
        ICommand NavigateToPhotoUploader { get; }

        // General
        bool IsLatestCommentVisible { get; set; }
        string ViewCommentsText { get; set; }
        /// <summary>
        /// LatestComment is the core Comment response type, not a display model, and its visibility
        /// is a separate flag.
        /// </summary>
        Comment LatestComment { get; set; }
        ICommand CommentAttachmentSelected { get; }
        ICommand NavigateToConversationThread { get; }
        /// <summary>
        /// UserDateFormat is get-only and typed by the core DateFormat enum.
        /// </summary>
        DateFormat UserDateFormat { get; }
        ICommand MediaAttachmentSelected { get; }
        ICommand MarkTaskComplete { get; }
        ICommand UpdateTaskProgress { get; }

        // customized
        string PublicNote { get; set; }
        string PrivateNote { get; set; }
        string TaskName { get; set; }
        string StartAndFinishDate { get; set; }
        int WorkDays { get; set; }
        int PercentComplete { get; set; }
        bool IsUpdateTaskInProgress { get; set; }
        ICommand PopOutToScheduleTasksPage { get; }
        /// <summary>
        /// Assignee rows reuse ScheduleTaskDetailListItemDisplayModel from the ScheduleTasks
        /// namespace, while predecessor rows use the NewScheduleTasks model.
        /// </summary>
        ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel> ScheduleTaskAssigneeDisplayList { get; set; }
        ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel> ScheduleTaskPredecessorDisplayList { get; set; }
        ICommand HandleOptionIconSelected { get; }
    }
}
