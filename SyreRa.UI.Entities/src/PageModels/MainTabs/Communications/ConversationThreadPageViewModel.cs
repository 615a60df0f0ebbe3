/*
 * Drives a page that shows one conversation thread, either a question-and-answer thread or a typed
 * comment thread, with its comments grouped by calendar date for a grouped list. Navigation data
 * passed through TransferredData sets the thread identity (project, comment type, thread id,
 * title), so it must be assigned before Load or Retry runs. A load fetches visibility settings,
 * then the comments, then this thread's push notification state, in that order. It then tells the
 * view through MessagingCenter to refresh its toolbar items and, on iOS, to scroll to the bottom.
 * Results from pages opened from here come back through ReceiveData, which can reload the thread
 * or switch it to another one.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
    public class ConversationThreadPageViewModel : MessageBaseViewModel, IConversationThreadPageViewModel
    {
        #region Fields

        private string _pageTitle;
        /// <summary>
        /// Set by TransferredData or by a move-comment result, and set to null by ClearModelData;
        /// the thread loaders read its ThreadId and CType, so a new transfer has to arrive before
        /// the next load after a clear.
        /// </summary>
        private ConversationThreadPageDataTransfer _transferred;
        private bool _isNotificationToolbarItemEnabled;
        private bool _isNotificationToolbarItemVisible;
        private ICommunicationService _communicationService;
        private IPreferencesHelper _preferencesHelper;
        private ISettingsService _settingsService;
        private IConnectivity _connectivity;

        /// <summary>
        /// Fetched again on every load and passed back unchanged to both the notification query and
        /// the notification update; when it is null the notification toolbar item is hidden.
        /// </summary>
        private DevicePushNotificationSettingsResult _pushNotificationSettings;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the services this class uses directly are kept in fields; the rest go to the base
        /// class, and the file download and share services live only inside the attachment
        /// command's lambda.
        /// </summary>
        public ConversationThreadPageViewModel(
            IShareFileService shareFileService,
            ICommunicationService communicationService,
            IPreferencesHelper preferencesHelper,
            IMediaServiceHelper mediaServiceHelper,
            IFileDownloadService fileDownloadService,
            IAnalyticsService analyticsService,
            IContractorListServiceRepository contractorListServiceRepository,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IConnectivity connectivity,
            ISettingsService settingsService,
            IPersistedDataWrapper persistedDataWrapper)
            : base(contractorListServiceRepository, communicationService, preferencesHelper, mediaServiceHelper, analyticsService, dialogService, userDataHelper, navigationHelper, connectivity, persistedDataWrapper)
        {
            _communicationService = communicationService;
            _preferencesHelper = preferencesHelper;
            _connectivity = connectivity;
            _settingsService = settingsService;

            Comments = new();
            // Load and Retry run the same load, so a retry after an error repeats the full
            // sequence, including the notification settings.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            ResetUI = BaseCommand.FromTask(async () => await ResetUIAsync());
            // The tuple carries an int and the attachment list, and is passed unchanged, together
            // with the two captured services, to HandleFileAttachmentInteractionAsync.
            CommentAttachmentSelected = BaseCommand.FromTask<(int, List<FileAttachment>)>(async c => await HandleFileAttachmentInteractionAsync(c, fileDownloadService, shareFileService));
            NavigateToCommentVisibility = BaseCommand.FromTask<Comment>(async c => await NavigateToCommentVisibilityAsync(c));
            ToggleNotification = BaseCommand.FromTask(async () => await ToggleNotificationAsync());
        }

        #endregion

        #region Abstract Method Implementation

        /// <summary>
        /// Only the setter exists; a value of any other type is ignored and leaves the previous
        /// thread in place. The title is set here so it shows before loading, and LoadDataAsync
        /// sets it again from the same transfer.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (value is not ConversationThreadPageDataTransfer transferred)
                    return;

                _transferred = transferred;
                ProjectId = _transferred.ProjectId;
                CType = _transferred.CType;
                ThreadId = _transferred.ThreadId;
                PageTitle = transferred.ThreadName;
                ProjectStatus = transferred.ProjectStatus;
                IsFromComposeNewMessagePage = false;
            }
        }

        /// <summary>
        /// Unlike ResetUIAsync, this also drops the stored transfer, so the page holds no thread
        /// until new data is transferred.
        /// </summary>
        protected override Task ClearModelData()
        {
            Comments.Clear();
            _transferred = null;
            PageTitle = string.Empty;
            SendToAllBidders = false;

            return ResetBaseModelAsync();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Settable because the iOS branch of the thread loader swaps in a new instance; each group
        /// key is a date with no time part, and the setter raises no change notice itself.
        /// </summary>
        public ObservableRangeCollection<Grouping<DateTime, Comment>> Comments { get; set; }

        /// <summary>
        /// True when comment notifications are on for this thread; set from the server on load and
        /// flipped by ToggleNotificationAsync.
        /// </summary>
        public bool IsNotificationToolbarItemEnabled
        {
            get => _isNotificationToolbarItemEnabled;
            set
            {
                _isNotificationToolbarItemEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsNotificationToolbarItemVisible
        {
            get => _isNotificationToolbarItemVisible;
            set
            {
                _isNotificationToolbarItemVisible = value;
                OnPropertyChanged();
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand ResetUI { get; }
        public ICommand CommentAttachmentSelected { get; }
        public ICommand NavigateToCommentVisibility { get; }
        public ICommand ToggleNotification { get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// The whole page load; any exception is handed to ErrorHappened, and ShowErrorScreen is
        /// cleared only when every step succeeds.
        /// </summary>
        private async Task LoadDataAsync()
        {
            // NavigateToCommentVisibilityAsync sets this flag before pushing the visibility page,
            // so the first load after returning is consumed: the flag is cleared and LoadCompleted
            // is set without fetching anything.
            if (BlockExecutingAppearingCommand)
            {
                // Handle a refreshable that does not enable us to prevent the OnAppearing event from being fired
                BlockExecutingAppearingCommand = false;
                LoadCompleted = true;
                return;
            }

            // NavigateToCommentVisibilityAsync does nothing while this is true, so comments cannot
            // be opened during a load.
            IsBusy = true;
            LoadCompleted = false;

            try
            {
                PageTitle = _transferred?.ThreadName;

                // Each step runs only if the previous one did not throw; a failure while fetching
                // comments leaves the notification settings from the previous load in place.
                await InitializeVisibilitySettingsAsync();

                await LoadConversationThreadFromServiceAsync();
                await LoadNotificationsSettingsAsync();

                // This has to happen here, at the end, b/c we need to have the _transferred object from onAppearing associated at this point
                MessagingCenter.Instance.Send(this, "UpdateConversationThreadPageToolbarItems");

                ShowErrorScreen = false;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;

                // https://github.com/xamarin/Xamarin.Forms/issues/8332#issuecomment-483155172
                if (Device.RuntimePlatform is Device.iOS && ShowErrorScreen is false)
                {
                    // As docs says, sometimes this may not ensure a full scroll to bottom. In which case, 
                    // a delay may be used to account for layout changes to the nested listview
                    await Task.Delay(100);
                    MessagingCenter.Instance.Send(this, "ScrollToBottom");
                }
            }
        }

        /// <summary>
        /// Chooses the loader by the transfer's comment type: only QuestionAnswerThreadEntire uses
        /// the question-and-answer call. GroupBy keeps the order in which each date first appears,
        /// and both loaders return comments oldest first, so groups come out in ascending date
        /// order. For example, comments at 09:00 and 17:30 on one day and 08:00 the next give two
        /// groups holding 2 and 1 comments.
        /// </summary>
        private async Task LoadConversationThreadFromServiceAsync()
        {
            List<Comment> finalComments = new();
            if (_transferred.CType == CommentType.QuestionAnswerThreadEntire)
            {
                finalComments.AddRange(await LoadQuestionAndAnswerThreadAsync());
            }
            else
            {
                finalComments.AddRange(await LoadCommentThreadAsync());
            }

            // Here we are grouping/sorting the comments before sending the bind-ready list to the Comments Listview
            var groupedComments = finalComments
                .GroupBy(i => i.CommentDateTime.Date)
                .Select(i => new Grouping<DateTime, Comment>(i.Key, i));

               // Replaces the whole contents in one batch instead of clearing and adding group by
               // group.
               Comments.ReplaceRange(groupedComments);

            // NOTE: This solves an issue with the iOS checks that are before this statement. Forces the Comments variable to become an ObservableRangeCollection instead of a ListGroupingCollection
            // While making the transition between page and the page is loading / reloading, the iOS check for empty will result in an error
            // if we do not do this comparison first and re-initialize the Comments variable
            if (Device.RuntimePlatform is Device.iOS && Comments.Any() is false)
            {
                // The property has no notifying setter, so the change must be raised by name for
                // the view to see the new instance.
                Comments = new();
                OnPropertyChanged(nameof(Comments));
            }
        }

        /// <summary>
        /// Builds the list as question first, then the answer only when AnswerText differs from
        /// string.Empty, then the follow-up comments oldest first. Each entry is marked as the
        /// current user's when its author id equals UserData.UserId.
        /// </summary>
        private async Task<List<Comment>> LoadQuestionAndAnswerThreadAsync()
        {
            List<Comment> comments = new();

            // Get new, latest comments
            var result = await _communicationService.GetQuestionAndAnswerThread(_transferred.ThreadId);
            comments.Add(new Comment(result, true) { IsCommentByCurrentUser = result.QuestionUserInfo.UserOId == UserData.UserId });

            if (result.AnswerText != string.Empty)
            {
                comments.Add(new Comment(result, false) { IsCommentByCurrentUser = result.AnswerUserInfo.UserOId == UserData.UserId });
            }

            // Here we are adding all the follow up comments to the base list
            comments.AddRange(result.CommentMobileList.OrderBy(item => item.CommentDateTime).Select(item => new Comment(item) { IsCommentByCurrentUser = item.UserInfoData.UserOId == UserData.UserId }));

            return comments;
        }

        /// <summary>
        /// Passes both the thread id and the comment type to the service and sorts the result
        /// oldest first before marking the current user's comments.
        /// </summary>
        private async Task<List<Comment>> LoadCommentThreadAsync()
        {
            List<Comment> comments = new();

            // Get new, latest comments
            var result = await _communicationService.GetConversationThread(_transferred.ThreadId, _transferred.CType);
            comments.AddRange(result.OrderBy(i => i.CommentDateTime).Select(i => new Comment(i) { IsCommentByCurrentUser = i.UserOId == UserData.UserId }));

            return comments;
        }

        private async Task LoadNotificationsSettingsAsync()
        {
            // Call this on each load in case user goes back to settings and enables notifications
            _pushNotificationSettings = await _settingsService.GetPushNotificationSettings();
            // The item is shown only when the registered device has a push token and the settings
            // call returned a value.
            IsNotificationToolbarItemVisible = _preferencesHelper.RegisteredMobileDevice.HasDeviceToken && _pushNotificationSettings is not null;

            var response = await _settingsService.GetConversationNotification(
                _pushNotificationSettings,
                CType.ToNotificationAssociationType(),
                ThreadId);

            // An empty trigger list counts as enabled, so [] and [Comment] both give true, while a
            // list holding only other trigger types gives false.
            IsNotificationToolbarItemEnabled = response.NotificationTriggerTypeList.IsEmpty() || response.NotificationTriggerTypeList.Contains(NotificationTriggerType.Comment);
        }

        /// <summary>
        /// Flips the flag before calling the server so the toolbar reacts at once, then sends the
        /// new value. A false response flips it back and shows an error, while success asks the
        /// view to rebuild its toolbar items.
        /// </summary>
        private async Task ToggleNotificationAsync()
        {
            var errorTitle = GetTranslation("Default_Error_Title");
            IsNotificationToolbarItemEnabled = !IsNotificationToolbarItemEnabled;
            try
            {
                var response = await _settingsService.UpdateConversationNotification(
                    _pushNotificationSettings,
                    CType.ToNotificationAssociationType(),
                    ThreadId,
                    ProjectId,
                    IsNotificationToolbarItemEnabled);

                if (response is false)
                {
                    IsNotificationToolbarItemEnabled = !IsNotificationToolbarItemEnabled;
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
                }
                else
                {
                    MessagingCenter.Instance.Send(this, "UpdateConversationThreadPageToolbarItems");
                }
            }
            catch (Exception ex)
            {
                LogException(ex);

                // The message depends on connectivity: while offline it shows the connection
                // failure text with a close label, otherwise the generic error body.
                if (_connectivity.IsConnected is false)
                    await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
                else
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
            }
        }

        /// <summary>
        /// Awaits the base reset first, then clears page state; the stored transfer is kept, so a
        /// later load can fetch the same thread again.
        /// </summary>
        private async Task ResetUIAsync()
        {
            await ResetBaseModelAsync();
            Comments?.Clear();
            IsNotificationToolbarItemVisible = false;
            SendToAllBidders = false;
            PageTitle = string.Empty;
        }

        /// <summary>
        /// Ignored while a load is running. Setting the block makes the load that runs when this
        /// page reappears return early instead of refetching. IsBid is true only for the Bid
        /// comment type, and the thread id is passed as the bidder id.
        /// </summary>
        private async Task NavigateToCommentVisibilityAsync(Comment selectedComment)
        {
            if (IsBusy)
                return;

            BlockExecutingAppearingCommand = true;

            CommentVisibilityPageDataTransfer dataTransfer = new()
            {
                Comment = selectedComment,
                ProjectId = ProjectId,
                IsBid = CType is CommentType.Bid,
                BidderId = ThreadId
            };

            await NavigationHelper.NavigateAsync<ICommentVisibilityPageViewModel>(Navigation, dataTransfer);
        }

        #endregion

        #region INavigatingViewModel Explicit Implementation

        /// <summary>
        /// T names the page sending the data; the refresh signals for schedule task details and
        /// purchase order details go out on every call, whatever T is. A true bool from the message
        /// base or comment visibility page reloads only the comments. That reload starts without
        /// being awaited, so this method returns before the comments arrive, and IsBusy is not set
        /// for it.
        /// </summary>
        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            SendRefreshSignalToScheduleTaskDetailsAsync();
            SendRefreshSignalToPurchaseOrderDetails();

            if (typeof(T) == typeof(IMessageBaseViewModel) || typeof(T) == typeof(ICommentVisibilityPageViewModel))
            {
                if (dataToReceive is bool isNewMessagePageRefresh)
                {
                    if (isNewMessagePageRefresh is false)
                        return;

                    LoadConversationThreadFromServiceAsync().ConfigureAwait(false);
                }
            }
            else if (typeof(T) == typeof(IVisibilityPageViewModel))
            {
                // Copies the visibility chosen on the visibility page into the flags for the next
                // message.
                if (dataToReceive is VisibilityPageDataTransfer dataTransfer)
                {
                    IsNewMessageVisibleToClient = dataTransfer.IsMessageVisibleToClient;
                    IsNewMessageVisibleToPartner = dataTransfer.IsMessageVisibleToPartner;
                }
            }
            else if (typeof(T) == typeof(ISelectPartnersPageViewModel))
            {
                // A thread that has loaded no settings takes nothing: the partners were picked for
                // a message composed on the new message page, which the visibility page is also sent.
                if (dataToReceive is SelectPartnerPageDataTransfer selectPartnerPageDataTransfer && VisibilitySettings != null)
                {
                    VisibilitySettings.ConversationPartners = selectPartnerPageDataTransfer.SelectedPartners;
                }
            }
            else if (typeof(T) == typeof(IMoveCommentTopicPageViewModel))
            {
                if (dataToReceive is ConversationThreadPageDataTransfer changesMade)
                {
                    _transferred = changesMade;
                    ThreadId = changesMade.ThreadId;
                    CType = changesMade.CType;
                    // The moved comment's new thread replaces the stored transfer and the thread
                    // that replies post to, and clearing the block lets the next appearing load
                    // fetch that thread instead of being skipped.
                    BlockExecutingAppearingCommand = false;
                    // After switching threads, the conversation lists are told to refresh as well
                    // as the task and purchase order details.
                    SendRefreshSignalToConversationLists();
                    SendRefreshSignalToScheduleTaskDetailsAsync();
                    SendRefreshSignalToPurchaseOrderDetails();
                }
            }
        }

        /// <summary>
        /// Exposes the same IsBusy that guards navigation and loading, so setting it through the
        /// interface has the same effect as setting it on this class.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        #endregion
    }
}
