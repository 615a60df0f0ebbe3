/*
 * Shows and edits one schedule task's details. A TaskItemDetailDataTransfer arrives through
 * TransferredData and must be set before Load runs, because loading reads its TaskId and
 * ProjectId. LoadDataAsync fetches the task and its closest task from the schedule repository,
 * then SetUIElements maps them onto bindable properties and the assignee, predecessor and
 * attachment lists. Slider and button progress changes go through UpdateScheduleTaskProgress,
 * which saves the task, tells other schedule view models to refresh and rolls the percentage back
 * on failure. Navigation methods hand the loaded detail item to edit, predecessor, upload and
 * conversation pages, and do nothing while an update is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Schedule;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects.Schedule;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Entities.Responses.Schedule;
using SyreRa.Core.Entities.Shared.TaskAssignments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.NewScheduleTasks;
using SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.PageModels.Shared;
using MvvmHelpers;
using Xamarin.Forms;
using INavigationHelper = SyreRa.UI.Entities.Interfaces.Navigation.INavigationHelper;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks
{
    /// <summary>
    /// Keeps the loaded task in _scheduleTaskDetailItem as the single working copy. Progress saves
    /// and file uploads change it in place, and navigation hands that same object to the edit and
    /// predecessor pages.
    /// </summary>
    public class NewScheduleTaskDetailsPageViewModel : MediaAttachmentsHandlerViewModel, INewScheduleTaskDetailsPageViewModel, INavigatingViewModel
    {
        private readonly IShareFileService _shareFileService;
        private readonly IScheduleRepository _scheduleRepository;
        private readonly IScheduleService _scheduleService;
        private readonly IFileDownloadService _fileDownloadService;
        private readonly IDevice _device;
        private readonly IValidationHelper _validationHelper;
        private readonly ICurrentProjectHelper _currentProjectHelper;

        /// <summary>
        /// Null until the first successful load. The progress, navigation and upload methods
        /// dereference it without a null check, so they rely on a load having succeeded.
        /// </summary>
        private ScheduleTaskDetailItem _scheduleTaskDetailItem;
        private string _privateNote;
        private string _publicNote;
        private TaskItemDetailDataTransfer _selectedScheduleTaskItem;
        private Comment _latestComment;
        private bool _isCommentsSectionVisible;
        private string _viewCommentsText;
        private bool _canEditScheduleTask;
        private bool _canMarkScheduleTasksComplete;
        /// <summary>
        /// True when the transferred task id matches the previously shown one, or after a
        /// successful load. LoadDataInternalAsync uses it to skip a service fetch while the data is
        /// still fresh.
        /// </summary>
        private bool _isTaskIdInMemory;
        private bool _isScheduleInDraftMode;
        private string _taskName;
        private string _startAndFinishDate;
        private int _workDays;
        private int _percentComplete;
        private bool _isUpdateTaskInProgress;
        private bool _isScheduleTaskDetailsVisible;
        /// <summary>
        /// Cleared at the start of every load and set only after a successful progress save. It is
        /// forwarded as NeedRefresh when opening the edit page.
        /// </summary>
        private bool _needRefresh;
        /// <summary>
        /// Fetched by the current task's sequence number after the details load, and passed on as
        /// ClosestScheduleTask to the add/edit page.
        /// </summary>
        private PublishedScheduleTaskBasicInfo _closestScheduleTaskItem;
        private ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel> _assigneesDisplayList;
        private ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel> _predecessorDisplayList;


        public NewScheduleTaskDetailsPageViewModel(IFileDownloadService fileDownloadService,
            IShareFileService shareFileService,
            IValidationHelper validationHelper,
            IDevice device,
            IAnalyticsService analyticsService,
            IScheduleService scheduleService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IScheduleRepository scheduleRepository,
            ICurrentProjectHelper currentProjectHelper) : base(fileDownloadService, shareFileService, analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            // The command parameter reaches LoadDataAsync as an object, and a null parameter
            // counts as a service fetch. Load uses the shared staleness window. Retry uses a
            // one-second window and always fetches, so it effectively always reloads.
            Load = BaseCommand.FromTask(async shouldFetchFromService => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds, shouldFetchFromService));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1, true));
            NavigateToAddEditScheduleTask = BaseCommand.FromTask(async () => await NavigateToAddEditScheduleTasksAsync());
            _shareFileService = shareFileService;
            _scheduleService = scheduleService;
            _scheduleRepository = scheduleRepository;
            _fileDownloadService = fileDownloadService;
            _device = device;
            _validationHelper = validationHelper;
            _currentProjectHelper = currentProjectHelper;
            // Starts with a non-null instance so the first TransferredData assignment has
            // something to compare TaskId against.
            _selectedScheduleTaskItem = new TaskItemDetailDataTransfer();
            MarkTaskComplete = BaseCommand.FromTask(async () => await MarkTaskCompleteAsync());
            UpdateTaskProgress = BaseCommand.FromTask(async () => await UpdateScheduleTaskProgress(false));
            CommentAttachmentSelected = BaseCommand.FromTask<(int fileAttachmentIndex, List<FileAttachment> fileAttachmentList)>(async c => await HandleFileAttachmentInteractionAsync(c, fileDownloadService, shareFileService));
            // The tapped item is cast to ScheduleTaskDetailListItemDisplayModel. A null parameter
            // passes the cast, and the target method ignores it.
            MediaAttachmentSelected = BaseCommand.FromTask(async m => await NavigateToFileAttachmentInteractionAsync((ScheduleTaskDetailListItemDisplayModel) m));
            NavigateToConversationThread = BaseCommand.FromTask(async () => await NavigateToConversationThreadAsync());
            ScheduleTaskAssigneeDisplayList = new ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel>();
            ScheduleTaskPredecessorDisplayList = new ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel>();
            NavigateToAddPredecessor = BaseCommand.FromTask(async () => await NavigateToAddPredecessorAsync());
            NavigateToEditPredecessor = BaseCommand.FromTask<ScheduleTaskPredecessorListItemDisplayModel>(async x => await NavigateToEditPredecessorAsync(x));
            NavigateToPhotoUploader = BaseCommand.FromTask(async () => await NavigateToPhotoUploaderAsync());
            PopOutToScheduleTasksPage = BaseCommand.FromTask(async () => await PopoutToScheduleTasksPageAsync());
            HandleOptionIconSelected  = BaseCommand.FromTask(async () => await HandleOptionIconSelectedAsync());
            // Passes false as the second argument for every media attachment tapped on this page.
            HandleMediaAttachmentSelected = BaseCommand.FromTask(async (DefaultMediaAttachmentDisplayModel mediaDisplayModel) => await HandleMediaAttachmentSelectedAsync(mediaDisplayModel, false));
        }

        public override object TransferredData 
        { 
            set
            {
                // Ignores any payload that is not a TaskItemDetailDataTransfer, leaving the
                // current task selected.
                if(!(value is TaskItemDetailDataTransfer detailDataTransfer))
                    return;

                // Compares before overwriting, so reopening the same task can reuse fresh data.
                // After ResetUIAsync nulls the selection, the ?. yields null, so the comparison
                // fails for any task id with a value and the next load goes to the repository.
                _isTaskIdInMemory = _selectedScheduleTaskItem?.TaskId == detailDataTransfer.TaskId;
                _selectedScheduleTaskItem = detailDataTransfer;
                // Registers the local storage document key for this task's details with the base
                // view model. It is rebuilt on every transfer so the key follows the selected
                // task.
                LocalStorageDocuments = new List<string>
                    { ScheduleRepositoryConstants.GetScheduleTaskDetails(_selectedScheduleTaskItem.TaskId) };
            } 
        }

        public bool CanEditScheduleTask
        {
            get => _canEditScheduleTask;
            set
            {
                _canEditScheduleTask = value;
                OnPropertyChanged(nameof(CanEditScheduleTask));
            }
        }

        public bool CanMarkScheduleTasksComplete
        {
            get => _canMarkScheduleTasksComplete;
            set
            {
                _canMarkScheduleTasksComplete = value;
                OnPropertyChanged(nameof(CanMarkScheduleTasksComplete));
            }
        }

        public ICommand NavigateToAddPredecessor { get; }

        public ICommand NavigateToEditPredecessor { get; }

        public ICommand NavigateToAddEditScheduleTask { get; }

        public ICommand NavigateToPhotoUploader { get; }

        public string PrivateNote
        {
            get => _privateNote;
            set
            {
                _privateNote = value;
                OnPropertyChanged(nameof(PrivateNote));
            }
        }

        public string PublicNote
        {
            get => _publicNote;
            set
            {
                _publicNote = value;
                OnPropertyChanged(nameof(PublicNote));
            }
        }

        public Comment LatestComment
        {
            get => _latestComment;
            set
            {
                _latestComment = value;
                OnPropertyChanged(nameof(LatestComment));
            }
        }

        /// <summary>
        /// Backed by _isCommentsSectionVisible. SetUIElements sets it to true only when the task
        /// has at least one comment.
        /// </summary>
        public bool IsLatestCommentVisible
        {
            get => _isCommentsSectionVisible;
            set
            {
                _isCommentsSectionVisible = value;
                OnPropertyChanged(nameof(IsLatestCommentVisible));
            }
        }

        public string ViewCommentsText
        {
            get => _viewCommentsText;
            set
            {
                _viewCommentsText = value;
                OnPropertyChanged(nameof(ViewCommentsText));
            }
        }

        public bool IsScheduleInDraftMode
        {
            get => _isScheduleInDraftMode;
            set
            {
                _isScheduleInDraftMode = value;
                OnPropertyChanged(nameof(IsScheduleInDraftMode));
            }
        }

        public bool IsScheduleTaskDetailsVisible
        {
            get => _isScheduleTaskDetailsVisible;
            set
            {
                _isScheduleTaskDetailsVisible = value;
                OnPropertyChanged(nameof(IsScheduleTaskDetailsVisible));
            }
        }

        /// <summary>
        /// Uses the user's date format. Predecessor date spans use the project's date format
        /// instead.
        /// </summary>
        public DateFormat UserDateFormat => UserInfo.DateFormat;

        public ICommand CommentAttachmentSelected { get; }

        public ICommand MediaAttachmentSelected { get; }

        public ICommand NavigateToConversationThread { get; }

        public ICommand MarkTaskComplete { get; }

        public ICommand UpdateTaskProgress { get; }

        public string TaskName
        {
            get => _taskName;
            set
            {
                _taskName = value;
                OnPropertyChanged(nameof(TaskName));
            }
        }

        public string StartAndFinishDate
        {
            get => _startAndFinishDate;
            set
            {
                _startAndFinishDate = value;
                OnPropertyChanged(nameof(StartAndFinishDate));
            }
        }

        public int WorkDays
        {
            get => _workDays;
            set
            {
                _workDays = value;
                OnPropertyChanged(nameof(WorkDays));
            }
        }

        public int PercentComplete
        {
            get => _percentComplete;
            set
            {
                _percentComplete = value;
                OnPropertyChanged(nameof(PercentComplete));
            }
        }

        public bool IsUpdateTaskInProgress
        {
            get => _isUpdateTaskInProgress;
            set
            {
                _isUpdateTaskInProgress = value;
                OnPropertyChanged(nameof(IsUpdateTaskInProgress));
            }
        }

        public ICommand PopOutToScheduleTasksPage { get; }
        public ICommand HandleOptionIconSelected { get; }

        public ObservableRangeCollection< ScheduleTaskDetailListItemDisplayModel> ScheduleTaskAssigneeDisplayList
        {
            get => _assigneesDisplayList;
            set
            {
                _assigneesDisplayList = value;
                OnPropertyChanged(nameof(ScheduleTaskAssigneeDisplayList));
            }
        }

        public ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel> ScheduleTaskPredecessorDisplayList
        {
            get => _predecessorDisplayList;
            set
            {
                _predecessorDisplayList = value;
                OnPropertyChanged(nameof(ScheduleTaskPredecessorDisplayList));
            }
        }

        protected override Task ClearModelData()
        {
            // Clears the bound values and the selected task, so TransferredData must be set again
            // before the next load.
            return ResetUIAsync();
        }

        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);

            // Reloads with false, which bypasses the freshness skip in LoadDataInternalAsync and
            // asks the repository not to fetch from the service.
            if (Load.CanExecute(false))
                Load.Execute(false);
        }

        private async Task LoadDataAsync(int secondsToRefresh, object shouldFetchFromService)
        {
            // A null parameter means fetch from the service. A non-null parameter must be a bool,
            // or the cast throws before loading starts.
            var fetchFromService = (bool?)shouldFetchFromService ?? true;
            // Resets the flag before loading, so a refresh request that arrives after a save does
            // not carry over to later edit navigation.
            _needRefresh = false;
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(secondsToRefresh, fetchFromService);
            // Sent after every load attempt, including failed ones, because LoadDataInternalAsync
            // handles its own exceptions.
            MessagingCenter.Instance.Send(this, "UpdateScheduleTaskDetailsPageChatDisplay");
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh, bool shouldFetchFromService)
        {
            try
            {
                // Skips only when a service fetch is requested, the same task is already loaded,
                // and the data is not older than the window. For example, a null Load parameter a
                // few seconds after a successful load of the same task returns early, while a
                // false parameter always proceeds to the repository.
                if (shouldFetchFromService && _isTaskIdInMemory && !NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                    return;

                _scheduleTaskDetailItem = await _scheduleRepository.GetScheduleTaskDetails(_selectedScheduleTaskItem.TaskId, _selectedScheduleTaskItem.ProjectId, shouldFetchFromService);
                // Must run after the details load because it needs that task's SequenceNumber.
                _closestScheduleTaskItem = await _scheduleRepository.GetClosestScheduleTask(_selectedScheduleTaskItem.ProjectId, _scheduleTaskDetailItem.SequenceNumber, shouldFetchFromService);
                IsScheduleInDraftMode = _scheduleTaskDetailItem.IsScheduleInDraftMode;

                // Editing requires a project that is not archived, the update permission, and a
                // published (non-draft) schedule.
                CanEditScheduleTask = _scheduleTaskDetailItem.ProjectStatus != ProjectStatus.Archived && _scheduleTaskDetailItem.CanUpdateSchedulePermission && !IsScheduleInDraftMode;
                // An editor can always mark the task complete. Otherwise marking complete needs
                // its own permission, under the same archive and draft conditions.
                if (CanEditScheduleTask)
                {
                    CanMarkScheduleTasksComplete = true;
                }
                else
                {
                    CanMarkScheduleTasksComplete = _scheduleTaskDetailItem.ProjectStatus != ProjectStatus.Archived && _scheduleTaskDetailItem.CanMarkScheduleTasksCompletePermission && !IsScheduleInDraftMode;;
                }

                SetUIElements();
                ShowErrorScreen = false;
                // Recording the refresh time and marking the task as in memory lets the next
                // null-parameter Load skip the fetch while the window lasts.
                LastRefreshTime = DateTime.UtcNow;
                _isTaskIdInMemory = true;
                IsScheduleTaskDetailsVisible = true;
            }
            catch (Exception ex)
            {
                // On failure, hides the details and revokes both permissions so no save or edit
                // can run against stale or missing data. ErrorHappened then reports the exception.
                IsScheduleTaskDetailsVisible = false;
                TaskName = string.Empty;
                CanEditScheduleTask = false;
                CanMarkScheduleTasksComplete = false;
                ErrorHappened(ex);
            }
        }

        private async Task ResetUIAsync()
        {
            PublicNote = string.Empty;
            PrivateNote = string.Empty;
            IsLatestCommentVisible = false;
            ViewCommentsText = string.Empty;
            LatestComment = null;
            // Nulling the selection makes the next TransferredData comparison fail, which forces a
            // fresh load for whichever task is opened next.
            _selectedScheduleTaskItem = null;
            ScheduleTaskPredecessorDisplayList.Clear();
            CanEditScheduleTask = false;
            CanMarkScheduleTasksComplete = false;
            IsScheduleInDraftMode = false;
            TaskName = string.Empty;
            StartAndFinishDate = string.Empty;
            WorkDays = 0;
            IsUpdateTaskInProgress = false;
            PercentComplete = 0;
            await Task.CompletedTask;
        }

        private async Task MarkTaskCompleteAsync()
        {
            // Toggles the target percentage first, then saves it with isFromButton set so the
            // completion log names the button.
            await ModifyPercentageIfActionIsTriggeredFromButton();
            await UpdateScheduleTaskProgress(true);
        }

        private async Task UpdateScheduleTaskProgress(bool isFromButton)
        {
            // Captured outside the try so both the failure branch and the catch block can restore
            // the original percentage.
            var percentBeforeSaving = _scheduleTaskDetailItem.PercentComplete;
            try
            {
                IsUpdateTaskInProgress = true;
                IsBusy = true;

                //Only send the request if conditions allow tasks to update and if it is different than what user chose
                if (CanEditScheduleTask || CanMarkScheduleTasksComplete)
                {
                    // Skips the request when the slider or button leaves the value unchanged, for
                    // example when the slider is released at the same 40%.
                    if (_scheduleTaskDetailItem.PercentComplete != PercentComplete)
                    {
                        // The stored item is updated before the request because the request sends
                        // the whole task object. Every failure path below restores it.
                        _scheduleTaskDetailItem.PercentComplete = PercentComplete;
                        // Saves only this task's progress: dependent tasks are not recalculated
                        // and no schedule publish is requested.
                        var request = new UpdateScheduleTaskItemRequest
                        {
                            ProjectId = _selectedScheduleTaskItem.ProjectId,
                            ScheduleTask = _scheduleTaskDetailItem,
                            UpdateDependentTasks = false,
                            IsPublishScheduleRequired = false
                        };

                        var result = await _scheduleService.UpdatePublishedScheduleTask(request);
                        // A null result counts as a failure and falls through to the rollback and
                        // validation handling.
                        if (result != null && !result.ValidationError)
                        {
                            _needRefresh = true; // Inform schedule task page viewmodel
                            // Copies the server's published time onto the local item so later
                            // saves send the current value.
                            _scheduleTaskDetailItem.PublishedDate = result.ScheduledTaskPublishedTime;
                            // Sends true to the schedule list, tasks and calendar view models.
                            // This class's own ReceiveData treats a true from such senders as a
                            // request to refresh.
                            NavigationHelper.SendDataToModel<INewScheduleTaskDetailsPageViewModel, INewScheduleTasksPageViewModel>(true);
                            NavigationHelper.SendDataToModel<INewScheduleTaskDetailsPageViewModel, ITasksPageViewModel>(true);
                            NavigationHelper.SendDataToModel<INewScheduleTaskDetailsPageViewModel, IScheduleCalendarPageViewModel>(true);

                            //Inform user with vibration that the task is completed
                            if (PercentComplete == 100)
                            {
                                _device.Vibrate(TimeSpan.FromMilliseconds(25));
                                // The event name records whether completion came from the
                                // mark-complete button or the slider.
                                LogEvent(isFromButton ? "Completing Schedule Task by Button" : "Completing Schedule Task by Slider");
                            }

                        }
                        else
                        {
                            // Restores both the bound value and the stored item, so the slider
                            // snaps back to what was saved.
                            PercentComplete = _scheduleTaskDetailItem.PercentComplete = percentBeforeSaving;
                            // May show an error and reload the task, depending on the validation
                            // codes.
                            await HandleUpdateTaskValidationAsync(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
                // Clears the error screen set by ErrorHappened so the page stays on the task. A
                // null result then shows the generic save error.
                ShowErrorScreen = false;
                PercentComplete = _scheduleTaskDetailItem.PercentComplete = percentBeforeSaving;
                await HandleUpdateTaskValidationAsync(null);
            }
            finally
            {
                // Runs on every path, so navigation and option handling are unblocked even after
                // an exception.
                IsUpdateTaskInProgress = false;
                IsBusy = false;
            }
        }

        private async Task ModifyPercentageIfActionIsTriggeredFromButton()
        {
            // Toggles between complete and not started: any value below 100 becomes 100, and 100
            // becomes 0. For example, 40 becomes 100 and 100 becomes 0.
            PercentComplete = PercentComplete < 100 ? 100 : 0;
            await Task.CompletedTask;
        }

        private async Task HandleOptionIconSelectedAsync()
        {
            try
            {
                // Ignores the option menu while a progress save is running, like the other
                // navigation entry points.
                if (IsUpdateTaskInProgress)
                    return;

                // Set for the action sheet and the navigation that follows, then cleared after the
                // chosen action returns.
                BlockExecutingAppearingCommand = true;
                string optionIconClickedText = await DisplayActionSheet(NavigatingViewModel.GetTranslation("ScheduleTaskOptionActionSheetTitle"), NavigatingViewModel.GetTranslation("EditDetails"),
                    NavigatingViewModel.GetTranslation("AddPredecessorTask"), NavigatingViewModel.GetTranslation("AttachFile"), NavigatingViewModel.GetTranslation("AttachPhoto"));

                // Matches the returned text against the same translated labels. A dismissed sheet
                // matches none of them, so nothing happens.
                if (optionIconClickedText == NavigatingViewModel.GetTranslation("AttachPhoto"))
                {
                    await NavigateToMediaUploadPageAsync(MediaType.Photo);
                }
                else if (optionIconClickedText == NavigatingViewModel.GetTranslation("AttachFile"))
                {
                    await NavigateToMediaUploadPageAsync(MediaType.File);
                }
                else if (optionIconClickedText == NavigatingViewModel.GetTranslation("EditDetails"))
                {
                    await NavigateToAddEditScheduleTasksAsync();
                }
                else if (optionIconClickedText == NavigatingViewModel.GetTranslation("AddPredecessorTask"))
                {
                    await NavigateToAddPredecessorAsync();
                }

                BlockExecutingAppearingCommand = false;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        private async Task PopoutToScheduleTasksPageAsync()
        {
            // Closes the page with a modal pop when it was shown modally. Otherwise it navigates
            // to the schedule tasks page and removes the previous page.
            if (Navigation.ModalStack.Any())
                await NavigationHelper.PopModalAsync();
            else
                await NavigationHelper.NavigateAndRemovePreviousAsync<INewScheduleTasksPageViewModel>(Navigation, ParentPageKey.Tasks);
        }

        private async Task NavigateToPhotoUploaderAsync()
        {
            if (IsUpdateTaskInProgress)
                return;

            // Sets the oldest possible refresh time so the freshness check fails after returning
            // from the uploader and the task reloads.
            LastRefreshTime = DateTime.MinValue;
            await NavigationHelper.NavigateAsync<IPhotoUploaderWebViewPageViewModel>(Navigation, ParentPage, true, _selectedScheduleTaskItem);
        }

        private async Task NavigateToAddPredecessorAsync()
        {
            if (IsUpdateTaskInProgress)
                return;

            // Passes the loaded detail item as the task to edit, so the predecessor page works on
            // the same object.
            var dataTransfer = new AddScheduleTaskBelowAndPredecessorDataTransfer
            {
                ProjectId = _selectedScheduleTaskItem.ProjectId,
                SelectedTaskId = -1, //-1 would create the new Task at the end of the Schedule
                ScheduleTaskItemToEdit = _scheduleTaskDetailItem
            };
            await NavigationHelper.NavigateAsync<INewAddScheduleTaskPredecessorPageViewModel>(Navigation, ParentPage, false, dataTransfer);
        }

        private async Task NavigateToEditPredecessorAsync(ScheduleTaskPredecessorListItemDisplayModel selectedPredecessor)
        {
            if (IsUpdateTaskInProgress)
                return;

            // Display items take their ItemId from PredecessorId in this same list, so a match is
            // expected. First throws if the list has changed since it was built.
            var predecessorToEdit = _scheduleTaskDetailItem.PredecessorList.First(x => x.PredecessorId == selectedPredecessor.ItemId);

            var dataTransfer = new EditScheduleTaskPredecessorDataTransfer
            {
                ScheduleTaskToEdit = _scheduleTaskDetailItem,
                PredecessorToAddEdit = predecessorToEdit,
                ProjectId = _selectedScheduleTaskItem.ProjectId
            };
            await NavigationHelper.NavigateAsync<INewEditScheduleTaskPredecessorPageViewModel>(Navigation, ParentPage, false, dataTransfer);
        }

        private async Task NavigateToAddEditScheduleTasksAsync()
        {
            if (IsUpdateTaskInProgress)
                return;

            var dataTransfer = new AddEditScheduleTaskDataTransfer
            {
                ScheduleTaskToEdit = _scheduleTaskDetailItem,
                ProjectId = _selectedScheduleTaskItem.ProjectId,
                ClosestScheduleTask = _closestScheduleTaskItem,
                NeedRefresh = _needRefresh
            };
            await NavigationHelper.NavigateAsync<IAddEditScheduleTaskPageViewModel>(Navigation, ParentPage, false, dataTransfer);
        }

        private async Task NavigateToConversationThreadAsync()
        {
            if (IsUpdateTaskInProgress)
                return;

            var dataTransfer = new ConversationThreadPageDataTransfer
            {
                CType = CommentType.ScheduleTask,
                ProjectId = _selectedScheduleTaskItem.ProjectId,
                ThreadId = _selectedScheduleTaskItem.TaskId,
                ThreadName = _scheduleTaskDetailItem.TaskName
            };
            await NavigationHelper.NavigateAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer);
        }

        private async Task NavigateToFileAttachmentInteractionAsync(ScheduleTaskDetailListItemDisplayModel model)
        {
            if (IsUpdateTaskInProgress)
                return;

            if (model == null)
                return;

            // Matches the tapped display item to an attachment by UserFileOId. An unknown id is
            // ignored.
            var fileAttachment = _scheduleTaskDetailItem.FileAttachmentList.FirstOrDefault(c => c.UserFileOId == model.ItemId);
            if (fileAttachment == null)
                return;

            // Progress 360 photos open in the 360 viewer instead of the regular file interaction.
            if (fileAttachment.IsPhoto && fileAttachment.SpecialFileType == SpecialFileType.Progress360)
            {
                await NavigateTo360ViewerAsync(_selectedScheduleTaskItem.ProjectId, fileAttachment.UserFileOId, true);
                return;
            }

            // Sorts newest first and keeps only default-type files, so the index refers to this
            // filtered list. FindIndex returns -1 when the tapped file is not in it.
            var fileAttachmentList = _scheduleTaskDetailItem.FileAttachmentList.OrderByDescending(c => c.UploadDate).Where(i => i.SpecialFileType == SpecialFileType.Default).ToList();
            var fileAttachmentIndex = fileAttachmentList.FindIndex(c => c.UserFileOId == model.ItemId);

            await HandleFileAttachmentInteractionAsync((fileAttachmentIndex, fileAttachmentList), _fileDownloadService, _shareFileService);
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Accepts only a bool, and only from these three sender types. Any other payload or
            // sender is ignored.
            if ((typeof(T) == typeof(INewScheduleTasksPageViewModel) ||
                typeof(T) == typeof(IAddEditScheduleTaskPageViewModel) ||
                typeof(T) == typeof(IMessageBaseViewModel)) &&
                dataToReceive is bool needsRefresh)
            {
                // True forces a reload at the next freshness check. False keeps the current
                // refresh time.
                LastRefreshTime = needsRefresh ? DateTime.MinValue : LastRefreshTime;
            }
        }

        protected override MediaUploaderDataTransfer SetDataTransferPropertiesForFileUploads(MediaUploaderDataTransfer dataTransfer)
        {
            // Attaches uploaded files to this schedule task and project, and saves them to the
            // task once the upload succeeds.
            dataTransfer.SelectedFileAssociationType = MediaAssociationType.ScheduleTask;
            dataTransfer.ProjectId = _selectedScheduleTaskItem.ProjectId;
            dataTransfer.FilesUploadSuccessfullCallback = async (newFileAttachments) => await UpdateScheduleTaskItemWithUploadedFiles(newFileAttachments);
            return dataTransfer;
        }

        private async Task UpdateScheduleTaskItemWithUploadedFiles(List<FileAttachment> newlyUploadedFiles)
        {
            // Fetched before the try so the catch block can still show it.
            ValidationErrorModel defaultValidationErrorModel = _validationHelper.GetDefaultErrorMessage();

            try
            {
                // Appends the new files to the in-memory task because the request sends the whole
                // task.
                _scheduleTaskDetailItem.FileAttachmentList.AddRange(newlyUploadedFiles);
                var request = new UpdateScheduleTaskItemRequest
                {
                    ProjectId = _selectedScheduleTaskItem.ProjectId,
                    ScheduleTask = _scheduleTaskDetailItem,
                    UpdateDependentTasks = false,
                    IsPublishScheduleRequired = true,
                    AddTaskBelowOId = -1
                };

                var response = await _scheduleService.UpdatePublishedScheduleTask(request);

                // A null response throws here and ends in the catch block, which shows the default
                // error.
                if (response.ValidationError)
                {
                    // Only the first validation code is turned into a message.
                    var validationErrorModel = _validationHelper.GetSchedulingErrorMessage(response.ValidationErrorList.FirstOrDefault());
                    await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
                }
                else
                {
                    // Forces the next freshness check to fail so the task reloads with the new
                    // attachments.
                    LastRefreshTime = DateTime.MinValue;
                }
            }
            catch (Exception e)
            {
                await DisplayMessage(defaultValidationErrorModel.Title, defaultValidationErrorModel.Content);
                LogException(e);
            }

            await Task.CompletedTask;
        }

        private async Task HandleUpdateTaskValidationAsync(OperationResult result)
        {
            // A null result, such as from an exception, or a TaskAlreadyUpdated code shows the
            // generic save error and returns without reloading.
            if (result == null || result.ValidationErrorList.Any(i => i == (int)ScheduleValidationError.TaskAlreadyUpdated))
            {
                await DisplayMessage(NavigatingViewModel.GetTranslation("Oops_Error_Title"), NavigatingViewModel.GetTranslation("Error_Saving_Schedule"));
                return;
            }

            // The message is suppressed when any code is ErrorDependent. An empty code list passes
            // this check, so the helper receives FirstOrDefault's default value.
            if (result.ValidationErrorList.All(i => i != (int)ScheduleValidationError.ErrorDependent))
            {
                ValidationErrorModel validationErrorModel = _validationHelper.GetSchedulingErrorMessage(result.ValidationErrorList.FirstOrDefault());
                await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
            }

            // Reloads with a one-second window and a service fetch, so the page reflects the
            // server state after a rejected save.
            await LoadDataAsync(1, true);
        }

        private void SetUIElements()
        {
            // Prefixes the sequence number, so task 12 named "Pour slab" shows as "12 Pour slab".
            TaskName = $"{_scheduleTaskDetailItem.SequenceNumber} {_scheduleTaskDetailItem.TaskName}";
            WorkDays = _scheduleTaskDetailItem.WorkDays;
            PercentComplete = _scheduleTaskDetailItem.PercentComplete;
            // Shows years only when the task crosses a year boundary. A task that starts and ends
            // in the same year shows day and month only.
            var displayYear = _scheduleTaskDetailItem.StartDate.Year != _scheduleTaskDetailItem.FinishDate.Year;
            StartAndFinishDate = _scheduleTaskDetailItem.StartDate.ToString(UserInfo.DateFormat, displayYear) + " - " + _scheduleTaskDetailItem.FinishDate.ToString(UserInfo.DateFormat, displayYear);
            PublicNote = _scheduleTaskDetailItem.PublicNote;

            // Subcontractors never receive the private note. For them the property keeps its
            // previous value, which ResetUIAsync clears to empty.
            if (UserData.CurrentUserType != UserType.Subcontractor)
            {
                PrivateNote = _scheduleTaskDetailItem.PrivateNote;
            }

            IsLatestCommentVisible = _scheduleTaskDetailItem.CommentCount > 0;
            ViewCommentsText = $"{NavigatingViewModel.GetTranslation("ViewAddCommentsLabelText")} ({_scheduleTaskDetailItem.CommentCount})";
            BuildAssigneesDisplayList();
            BuildPredecessorDisplayList();

            // Builds the file and photo display lists in the base view model from the task's
            // attachments.
            SetupFileAndPhotoDisplayList(_scheduleTaskDetailItem.FileAttachmentList);

            // When there are no comments, LatestComment is not reassigned here, and the section
            // stays hidden.
            if (!IsLatestCommentVisible)
                return;

            // Flags whether the current user wrote the comment by comparing the author's UserOId
            // with the signed-in user's.
            _scheduleTaskDetailItem.LatestComment.IsCommentByCurrentUser = _scheduleTaskDetailItem.LatestComment.UserInfoData.UserOId == UserInfo.UserOId;
            LatestComment = _scheduleTaskDetailItem.LatestComment;
        }

        private void BuildAssigneesDisplayList()
        {
            var assignees = new ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel>();

            // Sorted by display name. The confirmed icon appears only for assignees who are not
            // builders and have confirmed.
            assignees.AddRange(_scheduleTaskDetailItem.TaskAssignmentList.OrderBy(x => x.DisplayName).Select(at => new ScheduleTaskDetailListItemDisplayModel
            {
                ItemType = NavigatingViewModel.GetTranslation("Assignees"),
                PrimaryText = at.DisplayName,
                MainImageSource = at.AssigneeThumbnail,
                AvatarText = at.AvatarText,
                IsSelected = false,
                IsEmpty = false,
                ItemId = at.AssigneeUserId,
                AssigneeId = at.AssigneeOId,
                RightImageSource = at.AssigneeType != UserType.Builder && at.IsConfirmed ? "Confirmed.png" : string.Empty
            }), NotifyCollectionChangedAction.Add);
        
            // Assigns a new collection instead of changing the bound one, so the view gets a
            // single property change with the full list.
            ScheduleTaskAssigneeDisplayList = new ObservableRangeCollection<ScheduleTaskDetailListItemDisplayModel>(assignees);
        }

        private void BuildPredecessorDisplayList()
        {
            var predecessors = new ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel>();

            // Sorted by the source task's sequence number. The chevron is empty at 0% and
            // otherwise shows the percentage, for example "45%".
            predecessors.AddRange(_scheduleTaskDetailItem.PredecessorList.OrderBy(c => c.FromSequenceNumber).Select(at => new ScheduleTaskPredecessorListItemDisplayModel
            {
                ItemType = NavigatingViewModel.GetTranslation("Predecessors"),
                FirstLabelText = $"{at.FromSequenceNumber} - {at.FromTaskName}",
                SecondLabelText = BuildPredecessorSpanString(at),
                ThirdLabelText = BuildPredecessorDaySpanString(at),
                ChevronText = at.PercentComplete == 0 ? string.Empty : $"{at.PercentComplete}%",
                ItemId = at.PredecessorId,
                FinishDate = at.FromTaskFinishDate,
                PercentComplete = at.PercentComplete
            }), NotifyCollectionChangedAction.Add);

            // Replaced as a whole, like the assignee list, so the view rebinds once.
            ScheduleTaskPredecessorDisplayList = new ObservableRangeCollection<ScheduleTaskPredecessorListItemDisplayModel>(predecessors);
        }

        private string BuildPredecessorSpanString(ScheduleTaskPredecessor scheduleTaskPredecessor)
        {
            // Shows years only if the predecessor's start and finish fall in different years.
            var displayYear = scheduleTaskPredecessor.FromTaskStartDate.Year != scheduleTaskPredecessor.FromTaskFinishDate.Year;
            var startStringDate = scheduleTaskPredecessor.FromTaskStartDate.ToString(_currentProjectHelper.ProjectDateFormat, displayYear);
            // A predecessor that starts and finishes on the same day shows a single date instead
            // of a range.
            if (scheduleTaskPredecessor.FromTaskStartDate.Date == scheduleTaskPredecessor.FromTaskFinishDate.Date)
                return startStringDate;

            var finishStringDate = scheduleTaskPredecessor.FromTaskFinishDate.ToString(_currentProjectHelper.ProjectDateFormat, displayYear);
            return startStringDate + " - " + finishStringDate;
        }

        private string BuildPredecessorDaySpanString(ScheduleTaskPredecessor scheduleTaskPredecessor)
        {
            // Picks the singular label for 0 or 1 work days and the plural label above 1, so 3
            // work days gives "3" plus the plural label.
            var format = NavigatingViewModel.GetTranslation("Day");
            var days = scheduleTaskPredecessor.WorkDays;
            if (days > 1)
                format = NavigatingViewModel.GetTranslation("Days");

            // Completed predecessors always show their length in work days. Incomplete ones may
            // show a due status instead.
            if (scheduleTaskPredecessor.PercentComplete < 100)
            {
                // Compares only the date parts, so any finish time today reads as due today.
                if (scheduleTaskPredecessor.FromTaskFinishDate.Date == DateTime.Today.Date)
                    return NavigatingViewModel.GetTranslation("Due") + " " + NavigatingViewModel.GetTranslation("Today");

                if (scheduleTaskPredecessor.FromTaskFinishDate.Date < DateTime.Today.Date)
                {
                    // Rounds up from midnight today. A finish at 18:00 two days ago is 1.25 days
                    // back and shows 2, while a finish exactly at midnight yesterday shows 1 with
                    // the singular label.
                    var dueDays = (int)Math.Ceiling((DateTime.Today - scheduleTaskPredecessor.FromTaskFinishDate).TotalDays);
                    var dueDayStatement = NavigatingViewModel.GetTranslation(dueDays > 1 ? "Days" : "Day").ToLower();
                    return $"{NavigatingViewModel.GetTranslation("Due")} {dueDays} {dueDayStatement} {NavigatingViewModel.GetTranslation("Ago", false, true)}";
                }
            }

            return $"{days} {format}";
        }

        public void SetLastRefreshTime(DateTime dateTime)
        {
            // Lets other code set the refresh time directly, for example DateTime.MinValue to
            // force the next load.
            LastRefreshTime = dateTime;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base view model's IsBusy, so both
        /// views of the flag stay in sync.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }
    }
}
