/*
 * Backs the compose area of a conversation: it holds the draft text, attached images and picked
 * mentions, decides whether the draft may be sent, and posts it through the communication service.
 * InitializeVisibilitySettingsAsync must run after ProjectId, ThreadId and CType are set, because
 * it fills VisibilitySettings and InitialMentionUsers, which the non-bid send path and the mention
 * methods read. The MessageText and Images setters also raise IsMessageValid, so the send state
 * follows every edit. After a successful send, other page models are signalled through the
 * navigation helper, and ClearModelData resets the draft state for the next use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Bids;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Xamarin.Forms;

using MvvmHelpers;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
    public class MessageBaseViewModel : NavigatingViewModel, IMessageBaseViewModel
    {
        #region Properties

        #region Backing Fields

        /// <summary>
        /// True only while SendNewMessageAsync is building and posting the comment; it is cleared
        /// on the response path and in the exception handler alike.
        /// </summary>
        private bool _isSendingNewMessage;
        private CommentType _cType;
        private bool _isNewMessageVisibleToPartner;
        private bool _isNewMessageVisibleToClient;

        private readonly IConnectivity _connectivity;
        private ICommunicationService _communicationService;
        private IPreferencesHelper _preferencesHelper;
        private readonly IContractorListServiceRepository _contractorListServiceRepo;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        private IMediaServiceHelper _mediaServiceHelper;

        #endregion //Backing Fields

        #region Commons

        /// <summary>
        /// Both texts are built once per instance from translations; the description formats the
        /// image limit constant into its placeholder.
        /// </summary>
        private string _maxImageCountReachedErrorTitle = GetTranslation("MaxReachedErrorTitle");
        private string _maxImageCountReachedErrorDescription = string.Format(GetTranslation("MaxReachedErrorDescription"), Constants.PresentationConstants.MessaegeImageLimitCount); // Max 5 images allowed

        #endregion //Commons

        #region Public Properties

        public ICommand AddImage { get; }

        public int ProjectId { get; set; }
        public int ThreadId { get; set; }
        public ProjectStatus ProjectStatus { get; set; }

        public ConversationVisibilitySettings VisibilitySettings { get; set; }

        /// <summary>
        /// Selects the send path: BidQuestion goes through SendBidCommentAsync, every other type
        /// through UpdateComment. It also decides which refresh signals go out and whether a Lost
        /// project blocks posting.
        /// </summary>
        public CommentType CType
        {
            get => _cType;
            set
            {
                _cType = value;
                OnPropertyChanged();
            }
        }

        public UserType CurrentUserType
        {
            get => UserData.CurrentUserType;
        }

        public bool IsNewMessageVisibleToClient
        {
            get => _isNewMessageVisibleToClient;
            set
            {
                _isNewMessageVisibleToClient = value;
                OnPropertyChanged();
            }
        }

        public bool IsNewMessageVisibleToPartner
        {
            get => _isNewMessageVisibleToPartner;
            set
            {
                _isNewMessageVisibleToPartner = value;
                OnPropertyChanged();
            }
        }

        public bool IsSendingNewMessage
        {
            get => _isSendingNewMessage;
            set
            {
                _isSendingNewMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A draft is valid when it has non-blank text or at least one image, and posting is not
        /// blocked. For example, empty text with one image is valid on a project that is not Lost,
        /// but the same draft as a PunchItem on a Lost project is not. The null-conditional check
        /// treats a null Images list as having no images.
        /// </summary>
        public bool IsMessageValid
        {
            get
            {
                if (MessageText.IsBlank() && (Images?.Any() != true))
                {
                    return false;
                }

                return !_shouldDisabledPostComment;
            }
        }

        // show disable message only if project is lose
        // for some types of comments (schedule, punch,...) disable when project is lose
        bool _shouldDisabledPostComment => ProjectStatus == ProjectStatus.Lost && (CType == CommentType.BidQuestion || CType == CommentType.ScheduleTask || CType == CommentType.PunchItem || CType == CommentType.ScheduleTaskUpdate);

        /// <summary>
        /// When true, a successful send opens the conversation thread page modally; the flag is
        /// also passed on to the visibility page.
        /// </summary>
        public bool IsFromComposeNewMessagePage { get; set; }

        #region New Message
        string _messageText;
        /// <summary>
        /// Also raises IsMessageValid, since that computed property has no setter of its own to
        /// announce changes.
        /// </summary>
        public string MessageText
        {
            get => _messageText;
            set
            {
                _messageText = value;
                OnPropertyChanged(nameof(IsMessageValid));
                OnPropertyChanged();
            }

        }

        List<ImageItemDisplayModel> _images;
        /// <summary>
        /// A List raises no change events, so in this class every add and remove copies the list,
        /// edits the copy and assigns it back, which makes this setter notify the view.
        /// </summary>
        public List<ImageItemDisplayModel> Images
        {
            get => _images;
            set
            {
                _images = value;
                OnPropertyChanged(nameof(IsMessageValid));
                OnPropertyChanged();
            }
        }
        #endregion New Message


        public ICommand RemoveImage { get; }

        public ICommand SendNewMessage { get; }

        bool _sendToAllBidders;
        /// <summary>
        /// Read only on the bid-question path, where it is passed to UpdateBidComment;
        /// ResetBaseModelAsync leaves it unchanged.
        /// </summary>
        public bool SendToAllBidders
        {
            get => _sendToAllBidders;
            set
            {
                _sendToAllBidders = value;
                OnPropertyChanged();
            }
        }
        public ICommand ToggleSendToAllBidders { get; }

        public ICommand NavigateToVisibilityPage { get; }

        #region Mentioned Users
        public ObservableRangeCollection<SelectableItemDisplayModel> MentionUsers { get; set; }
        public ICommand SearchMentionUsers { get; }
        public ICommand ResetMentionUsers { get; }
        public ICommand MentionUserSelected { get; }

        bool _isMentioningInProgress;
        /// <summary>
        /// Notifies only on an actual change, so repeated false assignments from search and
        /// selection do not re-notify the view.
        /// </summary>
        public bool IsMentioningInProgress
        {
            get => _isMentioningInProgress;
            set
            {
                bool IsChanged = _isMentioningInProgress != value;
                _isMentioningInProgress = value;
                if (IsChanged) OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not set in this class; MentionUserSelectedAsync passes this value plus one to
        /// GetReplacedString, together with the length of the last search text.
        /// </summary>
        public int MentioningStartPosition { get; set; }

        /// <summary>
        /// Full list of mention candidates from the visibility response, sorted by user type and
        /// then display name; searches filter this list, and selection looks users up in it.
        /// </summary>
        List<AssignableUser> _initialMentionUsers;
        public List<AssignableUser> InitialMentionUsers
        {
            get => _initialMentionUsers;
            set
            {
                _initialMentionUsers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Users picked for the current draft and sent with the comment; the reference never
        /// changes, so the list is emptied with Clear after a successful send and on reset.
        /// </summary>
        readonly List<AssignableUser> _mentionedUsers;
        #endregion Mentioned Users
        #endregion //Public Properties

        #endregion //Properties
        #region Constructor

        public MessageBaseViewModel(IContractorListServiceRepository contractorListServiceRepo,
            ICommunicationService communicationService,
            IPreferencesHelper preferencesHelper,
            IMediaServiceHelper mediaServiceHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IConnectivity connectivity,
            IPersistedDataWrapper persistedDataWrapper) 
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            // Starts as a plain message with thread id 0; callers set these before
            // InitializeVisibilitySettingsAsync, which passes both to the service.
            ThreadId = 0;
            CType = CommentType.Message;

            _connectivity = connectivity;
            _communicationService = communicationService;
            _contractorListServiceRepo = contractorListServiceRepo;
            _preferencesHelper = preferencesHelper;
            _mediaServiceHelper = mediaServiceHelper;
            _persistedDataWrapper = persistedDataWrapper;

            AddImage = BaseCommand.FromTask(AddImageAsync);
            SendNewMessage = BaseCommand.FromTask(SendNewMessageAsync);
            RemoveImage = BaseCommand.FromTask<ImageItemDisplayModel>(RemoveImageAsync);

            // Starts non-null so that AddImageAsync, RemoveImageAsync and the send can read Count
            // and enumerate without null checks.
            Images = new List<ImageItemDisplayModel>();

            ToggleSendToAllBidders = BaseCommand.FromTask(ToggleSendToAllBiddersAsync);
            NavigateToVisibilityPage = BaseCommand.FromTask(NavigateToVisibilityPageAsync);

            MentionUsers = new ObservableRangeCollection<SelectableItemDisplayModel>();
            InitialMentionUsers = new List<AssignableUser>();
            SearchMentionUsers = BaseCommand.FromTask<string>(SearchMentionUsersAsync);
            ResetMentionUsers = BaseCommand.FromTask(ResetMentionUsersAsync);
            MentionUserSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(MentionUserSelectedAsync);
            _mentionedUsers = new List<AssignableUser>();
        }

        #endregion //Constructor

        /// <summary>
        /// Fetches the visibility settings for the current thread and comment type, then derives
        /// both visibility flags. A flag is true only when its visibility type is Everyone or
        /// HomeOwnerAndSelectedPartners; for example, partner type Everyone with any other client
        /// type gives partner true and client false.
        /// </summary>
        public async Task InitializeVisibilitySettingsAsync()
        {
            // Rejects zero or negative project ids before any service call is made.
            if (ProjectId <= 0)
            {
                throw new ArgumentNullException(nameof(ProjectId), "Project Id is required");
            }

            var response = await _communicationService.GetConversationVisibilitySettings(ThreadId, 0, CType, ProjectId, true, true);

            // A null mention list becomes empty so that searches and ResetMentionUsersAsync can
            // enumerate it.
            InitialMentionUsers = response.ConversationMentionsList ?? new List<AssignableUser>();
            InitialMentionUsers = InitialMentionUsers.OrderBy(x => x.CoConUserType).ThenBy(y => y.DisplayName).ToList();
            VisibilitySettings = new ConversationVisibilitySettings(response);
            IsNewMessageVisibleToClient = VisibilitySettings.ClientConversationVisibilityType == ConversationVisibilityType.Everyone ||
                                          VisibilitySettings.ClientConversationVisibilityType == ConversationVisibilityType.HomeOwnerAndSelectedPartners;
            IsNewMessageVisibleToPartner = VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.Everyone ||
                                           VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.HomeOwnerAndSelectedPartners;
        }

        /// <summary>
        /// Clears the text, images, visibility and mention state. ProjectId, ThreadId, CType and
        /// SendToAllBidders keep their values. VisibilitySettings becomes null, so
        /// InitializeVisibilitySettingsAsync must run again before the next non-bid send reads its
        /// partners.
        /// </summary>
        public async Task ResetBaseModelAsync()
        {
            MessageText = string.Empty;
            Images = new List<ImageItemDisplayModel>();
            // Clears the flag that AddImageAsync and NavigateToVisibilityPageAsync set before
            // leaving for the camera, the gallery or the visibility page.
            BlockExecutingAppearingCommand = false;
            IsNewMessageVisibleToClient = false;
            IsNewMessageVisibleToPartner = false;
            VisibilitySettings = null;
            IsMentioningInProgress = false;
            InitialMentionUsers = new List<AssignableUser>();
            _mentionUserSearchText = string.Empty;
            _mentionedUsers.Clear();
            await Task.CompletedTask;
        }

        #region Virtuals

        /// <summary>
        /// Base class hook that routes to ResetBaseModelAsync, so clearing the model resets the
        /// draft.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetBaseModelAsync();
        }
        #endregion //Virtuals

        #region Private Methods

        /// <summary>
        /// Bid questions are posted against a bid request, so the thread id is first resolved to
        /// its BidRequestId. The text, send-to-all flag, visibility flags, attachments and mentions
        /// then go to UpdateBidComment. VisibilitySettings is not read on this path.
        /// </summary>
        private async Task<UpdateCommentOperationResult> SendBidCommentAsync(List<FileAttachmentRequest> fileAttachments)
        {
            BidIdResponse bidIdResponse = await _communicationService.GetBidId(ThreadId);

            var bidRequestId = bidIdResponse.BidRequestId;

            return await _communicationService.UpdateBidComment(
                ProjectId,
                bidRequestId,
                MessageText,
                SendToAllBidders,
                ThreadId,
                IsNewMessageVisibleToClient,
                IsNewMessageVisibleToPartner,
                fileAttachments,
                _mentionedUsers);
        }

        /// <summary>
        /// Offers camera or gallery. The camera adds one image within this call. The gallery
        /// subscribes to FinishedPickingImages and asks for at most the remaining slots; for
        /// example, with the limit of 5 and 3 images attached, it asks for 2.
        /// </summary>
        private async Task AddImageAsync()
        {
            // Checks for equality, so once the list is exactly full only the limit message is
            // shown.
            if (Images.Count == Constants.PresentationConstants.MessaegeImageLimitCount)
            {
                await DisplayMessage(_maxImageCountReachedErrorTitle, _maxImageCountReachedErrorDescription);
                return;
            }

            string pictureTitleTranslation = GetTranslation("Picture");
            string takePictureTranslation = GetTranslation("TakePicture");
            string choosePictureTranslation = GetTranslation("ChoosePicture");
            // The returned button text is compared with the two translations; any other result,
            // such as a cancel, adds nothing.
            var result = await DisplayActionSheet(pictureTitleTranslation, takePictureTranslation, choosePictureTranslation);

            List<ImageItemDisplayModel> list = new List<ImageItemDisplayModel>(Images);

            // Set before leaving for the camera or gallery; ResetBaseModelAsync clears it again.
            BlockExecutingAppearingCommand = true;

            if (result == takePictureTranslation)
            {
                var image = await _mediaServiceHelper.TakePhotoAsync();
                // An empty capture adds nothing, and the flag set above stays set.
                if (image.IsEmpty()) return;

                list.Add(new ImageItemDisplayModel
                {
                    Image = image,
                    Id = Guid.NewGuid()
                });

                Images = new List<ImageItemDisplayModel>(list);

            }
            else if (result == choosePictureTranslation)
            {
                // Subscribes for this pick only; the handler unsubscribes itself, so each gallery
                // opening adds its images once.
                _mediaServiceHelper.FinishedPickingImages += _mediaServiceHelper_FinishedPickingImages;

                await _mediaServiceHelper.OpenGalleryAsync(Constants.PresentationConstants.MessaegeImageLimitCount - list.Count);
            }
        }

        /// <summary>
        /// Appends each returned byte array as a new image with a fresh Guid, which
        /// RemoveImageAsync later uses to find it. On Android, an overfull list keeps its first
        /// five entries and the limit message is shown; for example, 3 attached plus 4 picked gives
        /// 7, and the last 2 picked are dropped. Because this is a synchronous event handler, the
        /// DisplayMessage task is not awaited.
        /// </summary>
        void _mediaServiceHelper_FinishedPickingImages(object sender, List<byte[]> e)
        {
            if (!e.IsEmpty())
            {
                List<ImageItemDisplayModel> list = new List<ImageItemDisplayModel>(Images);
                list.AddRange(e.Select(i => new ImageItemDisplayModel
                {
                    Image = i,
                    Id = Guid.NewGuid()
                }));

                if (Device.RuntimePlatform == Device.Android)
                {
                    if (list.Count > 5)
                    {
                        var excess = list.Count - Constants.PresentationConstants.MessaegeImageLimitCount;
                        if (list.Count > 5)
                        {
                            list.RemoveRange(5, excess);
                            DisplayMessage(_maxImageCountReachedErrorTitle, _maxImageCountReachedErrorDescription).ConfigureAwait(false);
                        }
                    }
                }

                Images = new List<ImageItemDisplayModel>(list);
            }

            // Unsubscribes even when nothing was picked, undoing the subscription made in
            // AddImageAsync.
            _mediaServiceHelper.FinishedPickingImages -= _mediaServiceHelper_FinishedPickingImages;
        }

        /// <summary>
        /// Matches by Id rather than by reference, so a display model with the same Id removes the
        /// stored item. An unknown Id leaves Images untouched and raises no change.
        /// </summary>
        private async Task RemoveImageAsync(ImageItemDisplayModel image)
        {
            if (Images.All(i => i.Id != image.Id)) return;

            List<ImageItemDisplayModel> existingList = new List<ImageItemDisplayModel>(Images);

            ImageItemDisplayModel existingImage = Images.FirstOrDefault(i => i.Id == image.Id);

            if (existingImage == null) return;

            existingList.Remove(existingImage);

            Images = new List<ImageItemDisplayModel>(existingList);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds the attachments and posts through the bid or the comment path. On success it
        /// signals other pages and clears the text and mentions; the images are kept when their
        /// attachments failed, so they can be sent again. Any exception is logged and shown as a
        /// connection failure when offline, or as a generic error otherwise.
        /// </summary>
        private async Task SendNewMessageAsync()
        {
            string errorTitle = GetTranslation("Default_Error_Title");

            try
            {
                IsSendingNewMessage = true;

                // Images become PNG-named attachments in their displayed order, each named from
                // the current tick count.
                var fileAttachments = Images
                    .Select(item => new FileAttachmentRequest($"{DateTime.Now.Ticks}.png", item.Image))
                    .ToList();

                UpdateCommentOperationResult response;
                if (CType == CommentType.BidQuestion)
                {
                    response = await SendBidCommentAsync(fileAttachments);
                }
                else
                {
                    var messageReplacedText = MessageText;

                    // Urgency and partner sharing are fixed to false. The partner ids come from
                    // VisibilitySettings, which InitializeVisibilitySettingsAsync must have
                    // filled. A null text is sent as empty, which allows image-only messages.
                    var updateCommentRequest = new UpdateCommentRequest
                    {
                        AtMentionedUserList = _mentionedUsers,
                        AssociationId = ThreadId,
                        CommentType = CType,
                        IsUrgent = false,
                        ShareAllCommentsWithPartners = false,
                        ProjectId = ProjectId,
                        CommentText = messageReplacedText ?? string.Empty,
                        CommentDateTime = DateTime.Now,
                        IsVisibleToClient = IsNewMessageVisibleToClient,
                        IsVisibleToPartner = IsNewMessageVisibleToPartner,
                        CommentContractorPartnerIdList = VisibilitySettings.ConversationPartners.Select(i => i.UserOId).ToArray(),
                        FileAttachmentList = fileAttachments.ToArray()
                    };

                    response = await _communicationService.UpdateComment(updateCommentRequest);
                }
                
                // Cleared before any dialog is shown, so the sending state does not stay on behind
                // it.
                IsSendingNewMessage = false;

                // A validation error keeps the text, images and mentions, so the same draft can be
                // sent again.
                if (response.ValidationError)
                {
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body")); // Sorry, we are having troubles. Please try again later
                }
                else
                {
                    // The thread page is signalled first so that it shows the new comment; the
                    // thread lists, schedule task and purchase order pages follow, the last two
                    // only for their own comment types.
                    NavigationHelper.SendDataToModel<IMessageBaseViewModel, IConversationThreadPageViewModel>(true); // refresh thread
                    SendRefreshSignalToConversationLists();

                    SendRefreshSignalToScheduleTaskDetailsAsync();
                    SendRefreshSignalToPurchaseOrderDetails();

                    MessageText = string.Empty;
                    _mentionedUsers.Clear();

                    // The text and mentions are already cleared at this point; when the
                    // attachments fail, the images stay attached for another try.
                    if (response.FileAttachmentsHasError)
                    {
                        await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body")); // Sorry, we are having troubles. Please try again later
                    }
                    else
                    {
                        Images = new List<ImageItemDisplayModel>();
                    }

                    // Only the compose flow moves on to the thread page after sending; other
                    // callers stay where they are.
                    if (IsFromComposeNewMessagePage)
                    {
                        var dataTransfer = new ConversationThreadPageDataTransfer
                        {
                            CType = CType,
                            ProjectId = ProjectId,
                            ThreadId = ProjectId, 
                            ThreadName = "Messages"
                        };

                        await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer);
                    }
                        
                }
            }
            catch (Exception ex)
            {
                IsSendingNewMessage = false;
                LogException(ex);

                // Connectivity is checked only after the failure, to choose which message the user
                // sees.
                if (!_connectivity.IsConnected)
                    await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
                else
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
            }
        }

        /// <summary>
        /// Passes the current flags and the VisibilitySettings reference to the visibility page,
        /// and blocks the appearing command while that page is open.
        /// </summary>
        private async Task NavigateToVisibilityPageAsync()
        {
            var dataTransfer = new VisibilityPageDataTransfer
            {
                IsMessageVisibleToClient = IsNewMessageVisibleToClient,
                IsMessageVisibleToPartner = IsNewMessageVisibleToPartner,
                VisibilitySettings = VisibilitySettings,
                IsFromComposeNewMessagePage = IsFromComposeNewMessagePage
            };

            BlockExecutingAppearingCommand = true;
            await NavigationHelper.NavigateAsync<IVisibilityPageViewModel>(Navigation, dataTransfer);
        }

        private async Task ToggleSendToAllBiddersAsync()
        {
            // Flips the flag; only SendBidCommentAsync reads it.
            SendToAllBidders = !SendToAllBidders;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Tells the lists of threads to reload when they next show, so a new or moved comment
        /// shows there.
        /// </summary>
        protected void SendRefreshSignalToConversationLists()
        {
            NavigationHelper.SendDataToModel<IMessageBaseViewModel, IConversationsPageViewModel>(true);  // refresh list of threads
            NavigationHelper.SendDataToModel<IMessageBaseViewModel, ICommunicationsPageViewModel>(true);  // refresh list of threads
            NavigationHelper.SendDataToModel<IMessageBaseViewModel, IBidConversationsPageViewModel>(true);  // refresh list of threads
        }

        /// <summary>
        /// Signals only for ScheduleTaskUpdate comments; other comment types return at once.
        /// </summary>
        protected void SendRefreshSignalToScheduleTaskDetailsAsync()
        {
            // send refresh comments if comment is from schedule task
            if (CType != CommentType.ScheduleTaskUpdate)
                return;

            // there could be two entries in view stack
            // send refresh to both
            NavigationHelper.SendDataToModel<IMessageBaseViewModel, INewScheduleTaskDetailsPageViewModel>(
                true,
                ParentPageKey.TasksListPage);

            NavigationHelper.SendDataToModel<IMessageBaseViewModel, INewScheduleTaskDetailsPageViewModel>(
                true,
                ParentPageKey.MaintabPage);
        }

        /// <summary>
        /// Signals the purchase order details page only for PurchaseOrder comments.
        /// </summary>
        protected void SendRefreshSignalToPurchaseOrderDetails()
        {
            if (this.CType != CommentType.PurchaseOrder)
                return;

            NavigationHelper.SendDataToModel<IMessageBaseViewModel, IPurchaseOrderDetailsPageViewModel>(true);
        }

        #region Mention User Methods

        string _mentionUserSearchText;
        /// <summary>
        /// Filters by a case-insensitive substring match on DisplayName; for example, searching
        /// "ab" matches "Abc" and "XAB". No match ends mentioning and leaves MentionUsers as it
        /// was. The search text is stored first because selection uses its length as the count of
        /// typed characters to replace.
        /// </summary>
        public async Task SearchMentionUsersAsync(string searchText)
        {
            _mentionUserSearchText = searchText;
            // ToLower is called on every DisplayName and on searchText, so none of them may be
            // null.
            var searchResult = InitialMentionUsers.Where(i => i.DisplayName.ToLower().Contains(searchText.ToLower()))?.ToList();

            if (!searchResult.Any())
            {
                IsMentioningInProgress = false;
                return;
            }

            MentionUsers.ReplaceRange(searchResult.Select(i => i.GetSelectableUserDisplayModel()).ToList());
            await Task.CompletedTask;
        }

        public async Task ResetMentionUsersAsync()
        {
            // Restores the picker to every candidate, in the sorted order set during
            // initialization.
            MentionUsers.ReplaceRange(InitialMentionUsers.Select(i => i.GetSelectableUserDisplayModel()).ToList());
            await Task.CompletedTask;
        }

        /// <summary>
        /// Looks up the picked item by matching its TypeId to UserOId; First throws if the user is
        /// not in InitialMentionUsers. Mentioning a client turns on client visibility. Mentioning a
        /// partner adds them to ConversationPartners when they are missing and turns on partner
        /// visibility, so the mentioned user can see the message. Other user types are only added
        /// to the mention list.
        /// </summary>
        public async Task MentionUserSelectedAsync(SelectableItemDisplayModel user)
        {
            var userAdded = InitialMentionUsers.First(x => x.UserOId == user.TypeId);

            _mentionedUsers.Add(userAdded);

            switch (userAdded.CoConUserType) {
                case UserType.Client:
                    if(IsNewMessageVisibleToClient == false) 
                    {
                        IsNewMessageVisibleToClient = true;
                    }
                    break;
                case UserType.Partner:
                    // Existing partners are matched on UserOId against the mention's AssigneeOId
                    // before a new UserInfo is added.
                    if (!VisibilitySettings.ConversationPartners.Any(x => x.UserOId == userAdded.AssigneeOId)) 
                    {
                        VisibilitySettings.ConversationPartners.Add(new UserInfo(userAdded));
                    }
                    if (IsNewMessageVisibleToPartner == false) 
                    {
                        IsNewMessageVisibleToPartner = true;
                    }
                    break;
            }

            // For example, a marker at 10 with search text "ab" passes start 11, the description
            // followed by a space, and length 2 to GetReplacedString. A null search text passes
            // length 0.
            MessageText = MessageText.GetReplacedString(MentioningStartPosition + 1, user?.Description+" ", _mentionUserSearchText?.Length ?? 0); 

            // Ends mentioning and forgets the search text, so the next mention starts fresh.
            IsMentioningInProgress = false;
            _mentionUserSearchText = string.Empty;

            await Task.CompletedTask;
        }

        #endregion Mention User Methods

        #endregion //Private Methods

    }
}
