/*
 * Drives a conversations screen for one project. It takes the project from TransferredData, loads
 * the user's menu items and the project's conversations from ICommunicationService, and exposes
 * them as bindable collections and visibility flags. The Load, Retry and RefreshData commands all
 * run LoadDataInternalAsync, which can skip the work when the same project is already shown and
 * was loaded recently. The full server list is kept newest first, searching narrows it into a
 * filtered list, and SetupConversationsForDisplay turns that subset into display models. The
 * navigation commands open bid, thread, selectable-item, compose or notification-settings pages
 * modally, passing data-transfer objects built from the current project state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Conversations;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Xamarin.Forms;
using SyreRa.Core.Entities.Responses.Bids;


namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
    public class ConversationsPageViewModel : NavigatingViewModel, IConversationsPageViewModel, INavigatingViewModel
    {
        private int _projectId;
        /// <summary>
        /// True when the last TransferredData carried the same project id as before, or after a
        /// successful load. LoadDataInternalAsync uses it as the first condition for skipping a
        /// reload.
        /// </summary>
        private bool _isProjectIdInMemory;
        private string _pageTitle;
        private string _searchBarText;
        private bool _isNotificationToolbarItemVisible;
        private bool _isCancelButtonVisible;
        private bool _isNoResultsScreenVisible;
        private bool _isConversationListEmpty;
        private bool _isProjectConversationsListViewVisible;
        private IPreferencesHelper _preferencesHelper;
        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// Every conversation returned for the project, newest CommentDateTime first; searches
        /// filter from this list and do not refetch it.
        /// </summary>
        private List<ProjectConversation> _latestConversations;
        /// <summary>
        /// The subset currently meant for display: all of _latestConversations when no search is
        /// active, or only the search matches.
        /// </summary>
        private List<ProjectConversation> _filteredConversations;
        private IPersistedDataWrapper _persistedDataWrapper;
        private readonly ISettingsService _settingsService;
        private readonly IConnectivity _connectivity;
        private readonly IFeatureHelper _featureHelper;
        private bool _isSettingsToolbarItemVisible;

        public ConversationsPageViewModel(IConnectivity connectivity,
                                          ICommunicationService communicationService,
                                          ISettingsService settingsService,
                                          IFeatureHelper featureHelper,
                                          IPreferencesHelper preferencesHelper,
                                          IPersistedDataWrapper persistedDataWrapper,
                                          IAnalyticsService analyticsService,
                                          IMessageDialogService messageDialogService,
                                          IUserDataHelper userDataHelper,
                                          INavigationHelper navigationHelper) : base(analyticsService,
                                                                                     messageDialogService,
                                                                                     userDataHelper,
                                                                                     navigationHelper)
        {
            _connectivity = connectivity;
            _communicationService = communicationService;
            _preferencesHelper = preferencesHelper;
            _persistedDataWrapper = persistedDataWrapper;
            _settingsService = settingsService;
            _featureHelper = featureHelper;
            _latestConversations = new List<ProjectConversation>();
            _filteredConversations = new List<ProjectConversation>();
            // Load waits up to 300 seconds between reloads, while Retry and RefreshData pass 1
            // second, so they almost always reach the server.
            Load = BaseCommand.FromTask(LoadDataAsync);
            Retry = BaseCommand.FromTask(RetryLoadDataAsync);
            RefreshData = BaseCommand.FromTask(RefreshDataAsync);
            SearchBarText = string.Empty;
            // Shown until the first load replaces it with the device-token check.
            IsNotificationToolbarItemVisible = true;
            // The bound command parameter is cast to string and used as the search text.
            SearchConversations = BaseCommand.FromTask(text => SearchConversationsAsync((string)text));
            CancelSearch = BaseCommand.FromTask(CancelSearchAsync);
            ProjectConversations = new ObservableRangeCollection<ConversationDisplayModel>();
            MenuItems = new ObservableRangeCollection<ItemType>();
            NavigateToComposeNewMessage = BaseCommand.FromTask(parameter => NavigateToComposeNewMessageAsync());
            NavigateToConversationThread = BaseCommand.FromTask<ConversationDisplayModel>(NavigateToConversationAsync);
            NavigateToMoreConversations = BaseCommand.FromTask<object>(NavigateToMoreConversationsAsync);
            NavigateToNotificationSettings = BaseCommand.FromTask(parameter => NavigateToNotificationSettingsAsync());
        }

        public override object TransferredData
        {
            set
            {
                // Any other payload type is ignored and leaves the current project untouched.
                if (!(value is ConversationsPageDataTransfer dataToReceive))
                    return;

                // Compares against the previous id before overwriting it. For example, a previous
                // id of 7 and an incoming 7 give true, while an incoming 8 gives false, which
                // forces a full reload on the next Load.
                _isProjectIdInMemory = _projectId == dataToReceive.ProjectId;
                _projectId = dataToReceive.ProjectId;
                PageTitle = dataToReceive.ProjectName;
                ProjectStatus = dataToReceive.ProjectStatus;
                // The settings toolbar item is shown only for users flagged as having a single
                // project.
                IsSettingsToolbarItemVisible = dataToReceive.IsSingleProjectUser;
            }
        }

        public bool IsSettingsToolbarItemVisible { get => _isSettingsToolbarItemVisible; set { _isSettingsToolbarItemVisible = value; OnPropertyChanged(nameof(IsSettingsToolbarItemVisible)); } }

        public bool IsProjectConversationsListViewVisible { get => _isProjectConversationsListViewVisible; set { _isProjectConversationsListViewVisible = value; OnPropertyChanged(nameof(IsProjectConversationsListViewVisible)); } }

        public bool IsConversationsListEmpty { get => _isConversationListEmpty; set { _isConversationListEmpty = value; OnPropertyChanged(nameof(IsConversationsListEmpty)); } }

        public bool IsNoResultsScreenVisible { get => _isNoResultsScreenVisible; set { _isNoResultsScreenVisible = value; OnPropertyChanged(nameof(IsNoResultsScreenVisible)); } }

        public bool IsCancelButtonVisible { get => _isCancelButtonVisible; set { _isCancelButtonVisible = value; OnPropertyChanged(nameof(IsCancelButtonVisible)); } }

        public bool IsNotificationToolbarItemVisible { get => _isNotificationToolbarItemVisible; set { _isNotificationToolbarItemVisible = value; OnPropertyChanged(nameof(IsNotificationToolbarItemVisible)); } }

        public string SearchBarText { get => _searchBarText; set { _searchBarText = value; OnPropertyChanged(nameof(SearchBarText)); } }

        public string PageTitle { get => _pageTitle; set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); } }

        public ICommand CancelSearch { get; }

        public ICommand SearchConversations { get; }

        public ICommand NavigateToComposeNewMessage { get; }

        public ICommand NavigateToMoreConversations { get; }

        public ICommand NavigateToNotificationSettings { get; }

        public ICommand NavigateToConversationThread { get; }

        public ICommand RefreshData { get; }

        public ObservableRangeCollection<ItemType> MenuItems { get; set; }

        public ObservableRangeCollection<ConversationDisplayModel> ProjectConversations { get; set; }

        public ProjectStatus ProjectStatus { get; set; }

        /// <summary>
        /// Clears the title and all list state but keeps _projectId. If the same project is sent
        /// again, ProjectConversations is empty, so the skip check in LoadDataInternalAsync still
        /// lets a reload through.
        /// </summary>
        protected override Task ClearModelData()
        {
            PageTitle = string.Empty;
            return ResetUIAsync();
        }

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(300);
            // LoadDataInternalAsync catches its own exceptions, so this message and the flag
            // resets run after failed loads too.
            MessagingCenter.Instance.Send(this, "UpdateConversationPageToolbarItems");
            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task RetryLoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(1);
            MessagingCenter.Instance.Send(this, "UpdateConversationPageToolbarItems");
            LoadCompleted = true;
            IsBusy = false;
        }

        /// <summary>
        /// Unlike Load and Retry, this uses IsRefreshing instead of IsBusy and sends no toolbar
        /// message. The finally block clears the spinner even if the load throws.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            try
            {
                IsRefreshing = true;
                await LoadDataInternalAsync(1);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// All three load commands run through here, and any exception is passed to ErrorHappened
        /// instead of propagating. On success it refreshes the menu, fetches conversations, applies
        /// the current search text and records the refresh time.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // Skips the reload only when all three hold: it is the same project, conversations
                // are already displayed, and the base class reports no refresh needed for the
                // given interval.
                if (_isProjectIdInMemory && ProjectConversations.Any() && !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                    return;

                var menuItems = await GetMenuItems();
                MenuItems.ReplaceRange(menuItems);
                // The notification toolbar item follows whether the registered device has a push
                // token.
                IsNotificationToolbarItemVisible = _preferencesHelper.RegisteredMobileDevice.HasDeviceToken;

                var conversations = await _communicationService.GetProjectConversationList(_projectId);
                // A null service result throws inside OrderByDescending and ends in the catch
                // block.
                _latestConversations = conversations.OrderByDescending(i => i.CommentDateTime).ToList();

                // The list was already ordered one line up, so an empty server result is what
                // reaches this branch; the menu and notification item are restored after the reset.
                if (_latestConversations == null || !_latestConversations.Any())
                {
                    await ResetUIAsync();
                    MenuItems.ReplaceRange(menuItems);
                    IsNotificationToolbarItemVisible = _preferencesHelper.RegisteredMobileDevice.HasDeviceToken;
                    // Set after ResetUIAsync, because the reset forces this flag to false.
                    IsConversationsListEmpty = true;
                }
                else
                {
                    // Re-applies whatever is in the search bar, so a reload keeps an active
                    // filter. With three or more characters this makes a second server call.
                    await SearchConversationsFromServiceAsync(SearchBarText);
                    await SetupConversationsForDisplay();
                    IsConversationsListEmpty = false;
                }

                // These stamps are reached only on success; a failure leaves the previous
                // LastRefreshTime and the error screen to ErrorHappened.
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
                _isProjectIdInMemory = true;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// Rebuilds _filteredConversations from scratch each time. Text under three characters
        /// copies the whole list with no server call; for example, "ab" shows everything, while
        /// "abc" asks the server for matches within this project.
        /// </summary>
        private async Task SearchConversationsFromServiceAsync(string searchText)
        {
            _filteredConversations = new List<ProjectConversation>();

            if (searchText.Length < 3) // Minimum search length is 3 characters
            {
                _filteredConversations.AddRange(_latestConversations);
            }
            else
            {
                var searchResults = await _communicationService.SearchConversations(_projectId, searchText);
                // No matches leaves the filtered list empty, which SetupConversationsForDisplay
                // turns into the no-results screen.
                if (!searchResults.Any())
                {
                    _filteredConversations.Clear();
                    return;
                }

                // Keeps a loaded conversation only if some search result's RelatedItemId equals
                // its CommentFK. For example, results with ids 42 and 9 keep the conversations
                // whose CommentFK is 42 or 9. Results that match no loaded conversation are
                // dropped.
                var filtered = _latestConversations.Where(i => searchResults.Any(s => s.RelatedItemId == i.CommentFK)).ToList();
                _filteredConversations.AddRange(filtered.OrderByDescending(i => i.CommentDateTime).ToList());
            }
        }

        private async Task SearchConversationsAsync(string text)
        {
            try
            {
                // IsRefreshing doubles as the progress indicator while the server search runs.
                IsRefreshing = true;
                await SearchConversationsFromServiceAsync(text);
                ShowErrorScreen = false;
                await SetupConversationsForDisplay();
            }
            catch (Exception e)
            {
                // On failure the search UI is cleared back to its idle state before the error is
                // reported. The filtered list may then be left as the failed search left it.
                SearchBarText = string.Empty;
                IsCancelButtonVisible = false;
                IsNoResultsScreenVisible = false;
                ErrorHappened(e);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The empty string takes the short-text branch, so cancelling restores the full loaded
        /// list without a server call.
        /// </summary>
        private async Task CancelSearchAsync()
        {
            SearchBarText = string.Empty;
            IsCancelButtonVisible = false;
            IsNoResultsScreenVisible = false;
            await SearchConversationsFromServiceAsync(string.Empty);
            await SetupConversationsForDisplay();
        }

        private async Task SetupConversationsForDisplay()
        {
            // Reached both when the project has no conversations and when a search matches
            // nothing; either way the list is hidden and the no-results screen shown.
            if (!_filteredConversations.Any())
            {
                IsProjectConversationsListViewVisible = false;
                IsNoResultsScreenVisible = true;
                ProjectConversations.Clear();
                return;
            }

            IsNoResultsScreenVisible = false;
            // ReplaceRange swaps the whole collection contents in one step, preserving the
            // newest-first order of the filtered list.
            ProjectConversations.ReplaceRange(_filteredConversations.Select(GetDisplayModel));
            IsProjectConversationsListViewVisible = ProjectConversations.Any();
            await Task.CompletedTask;
        }

        private async Task ResetUIAsync()
        {
            // Empties the bound collections, the backing lists and the search text. Callers that
            // need the menu or the notification item back must restore them afterwards.
            ProjectConversations.Clear();
            MenuItems.Clear();
            _latestConversations?.Clear();
            _filteredConversations?.Clear();
            // The chained assignment sets all five flags to false.
            IsConversationsListEmpty = IsNoResultsScreenVisible = IsProjectConversationsListViewVisible = IsCancelButtonVisible = IsNotificationToolbarItemVisible = false;
            SearchBarText = string.Empty;
            await Task.CompletedTask;
        }

        private async Task NavigateToComposeNewMessageAsync()
        {
            // The modal opens with the project id as its only payload.
            await NavigationHelper.NavigateModalAsync<IComposeNewMessagePageViewModel>(Navigation, _projectId, false);
        }

        private async Task NavigateToConversationAsync(ConversationDisplayModel item)
        {
            // Bid conversations open a bid-specific page; every other comment type opens the
            // generic thread page.
            switch (item.CType)
            {
                case CommentType.Bid:
                {
                    // The bid id is not on the display model, so it is looked up from the server
                    // using CommentFK before navigating.
                    var bidId = await _communicationService.GetBidId(item.CommentFK);
                    // BidName receives PageTitle, which holds the project name set from
                    // TransferredData.
                    var dataTransfer = new BidConversationsPageDataTransfer { BidId = bidId.BidRequestId, BidName = PageTitle, ProjectId = item.ProjectId };
                    await NavigationHelper.NavigateModalAsync<IBidConversationsPageViewModel>(Navigation, dataTransfer, false);
                }

                    break;

                default:
                {
                    // Questions are threaded by their own id, and other comments by CommentFK. For
                    // example, IsQuestion true with CommentOrQuestionId 15 and CommentFK 3 gives
                    // thread 15.
                    var threadId = item.IsQuestion ? item.CommentOrQuestionId : item.CommentFK;
                    var dataTransfer = new ConversationThreadPageDataTransfer
                    {
                        CType = item.CType,
                        ProjectId = item.ProjectId,
                        ThreadId = threadId,
                        ThreadName = item.DisplayedItemName,
                        ProjectStatus = ProjectStatus
                    };

                    await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer, false);
                }

                    break;
            }
        }

        private async Task NavigateToMoreConversationsAsync(object type)
        {
            // A command parameter that is not an ItemType does nothing.
            if (!(type is ItemType itemType))
                return;

            // The project-wide conversation uses the project id as the thread id and the project
            // name as the thread name.
            if (itemType == ItemType.ProjectConversation)
            {
                var dataTransfer = new ConversationThreadPageDataTransfer
                {
                    CType = CommentType.Conversation,
                    ProjectId = _projectId,
                    ThreadId = _projectId,
                    ThreadName = PageTitle,
                    ProjectStatus = ProjectStatus
                };

                await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer, false);
            }
            else
            {
                // Every other menu entry opens the selectable-items page, filtered by the tapped
                // ItemType.
                var selected = new ConversationsPageDataTransfer { ProjectId = _projectId, SelectedType = itemType, ProjectStatus = ProjectStatus };
                await NavigationHelper.NavigateModalAsync<ICommunicationSelectableItemsPageViewModel>(Navigation, selected, false);
            }
        }

        private async Task NavigateToNotificationSettingsAsync()
        {
            // Fetched before the try block so the catch block can use it.
            var errorTitle = GetTranslation("Default_Error_Title");

            try
            {
                // Ignored while a load is in progress, so the settings page is not opened with
                // half-loaded state.
                if (IsBusy)
                    return;

                // Get local push notification settings, if there are any.
                var settings = _persistedDataWrapper.GetObject<DevicePushNotificationSettingsResult>("PushNotificationSettings") ?? await _settingsService.GetPushNotificationSettings();

                // Settings from either source feed this transfer, whose trigger list is taken from
                // that same settings object.
                var transfer = new TypesSettingsDataTransfer
                {
                    NotificationSettings = settings,
                    NotificationTriggerTypeList = settings.NotificationTriggerTypeList,
                    UserType = UserInfo.BelroVikUserType
                };

                // The data is handed to the settings view model before navigation, so it is in
                // place when the page opens.
                NavigationHelper.SendDataToModel<IConversationsPageViewModel, ITypesSettingsPageViewModel>(transfer);
                await NavigationHelper.NavigateModalAsync<ITypesSettingsPageViewModel>(Navigation);
            }
            catch (Exception e)
            {
                LogException(e);

                // A lost connection gets a dedicated message with a close label; any other failure
                // shows the default error body.
                if (!_connectivity.IsConnected)
                    await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
                else
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
            }
        }

        /// <summary>
        /// Both AssociatedItemName and DisplayedItemName come from DisplayedItemName, and ProjectId
        /// comes from this page rather than from the conversation.
        /// </summary>
        private ConversationDisplayModel GetDisplayModel(ProjectConversation conversation)
        {
            return new ConversationDisplayModel
            {
                AssociatedItemName = conversation.DisplayedItemName,
                CommentFK = conversation.CommentFK,
                CommentOrQuestionId = conversation.CommentOrQuestionId,
                CommentDateTime = conversation.CommentDateTime,
                DisplayedItemName = conversation.DisplayedItemName,
                IsQuestion = conversation.IsQuestion,
                CType = conversation.CommentType,
                UserDisplayName = conversation.UserFullName,
                CommentText = conversation.CommentText,
                ProjectId = _projectId,
            };
        }

        /// <summary>
        /// Builds the menu from the current user type. PMO and Contractor share one fixed list,
        /// Homeowner has its own, and TradePartner gets a base list extended by feature checks. Any
        /// other user type yields null.
        /// </summary>
        private async Task<IEnumerable<ItemType>> GetMenuItems()
        {
            switch (UserInfo.BelroVikUserType)
            {
                case UserType.PMO:
                case UserType.Contractor:
                    return new List<ItemType> { ItemType.ProjectConversation, ItemType.SelectableHomeowners, ItemType.Divider, ItemType.ProjectGallery, ItemType.Contract };

                case UserType.Homeowner:
                    return new List<ItemType> { ItemType.SelectableHomeowners, ItemType.SelectableTradePartners, ItemType.Divider, ItemType.ProjectGallery, ItemType.Quotes, ItemType.DailyJournal };

                case UserType.TradePartner:
                    var items = new List<ItemType>
                    {
                        ItemType.ProjectConversation,
                        ItemType.SelectableHomeowners,
                        ItemType.SelectableTradePartners,
                        ItemType.Divider,
                        ItemType.ProjectGallery
                    };

                    // The three feature checks run one after another for the user's contractor id,
                    // and their order fixes the order of the optional menu entries.
                    if (await _featureHelper.IsFeatureEnabled(FeatureType.Part_Project_Bids, UserData.ContractorId))
                    {
                        items.Add(ItemType.Quotes);
                    }

                    if (await _featureHelper.IsFeatureEnabled(FeatureType.Part_Project_Contract, UserData.ContractorId))
                    {
                        items.Add(ItemType.Contract);
                    }

                    if (await _featureHelper.IsFeatureEnabled(FeatureType.Part_Reports_DailyLogs, UserData.ContractorId))
                    {
                        items.Add(ItemType.DailyJournal);
                    }

                    return items;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Acts only on a bool sent on behalf of IMessageBaseViewModel; any other type argument or
        /// payload is ignored, and false changes nothing. True moves LastRefreshTime back to its
        /// minimum value.
        /// </summary>
        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) != typeof(IMessageBaseViewModel)
                || !(dataToReceive is bool isNewConversation))
                return;

            if (isNewConversation)
                LastRefreshTime = DateTime.MinValue;
        }

        /// <summary>
        /// The explicit interface member reads and writes the base IsBusy, so callers using the
        /// interface see the same busy state as the commands.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => this.IsBusy;
            set => this.IsBusy = value;
        }
    }
}
