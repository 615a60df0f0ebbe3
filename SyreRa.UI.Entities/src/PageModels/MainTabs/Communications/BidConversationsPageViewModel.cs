/*
 * Shows the conversations with bidders on a single bid, grouped under two translated headers, with
 * text search, pull-to-refresh, retry and a path into one bidder's conversation thread. Navigation
 * data supplies the project and bid ids, and a change in either forces the next load to fetch.
 * Load, Retry and RefreshData all run through LoadDataInternalAsync, which fetches the full list
 * from the communication service. FilterItemsAsync then narrows that list by the search text, and
 * SetupConversationsForDisplay turns the result into grouped display models. Search and cancel
 * rerun only the filter and display steps on the cached list, with no new fetch.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Bids;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
    public class BidConversationsPageViewModel : NavigatingViewModel, IBidConversationsPageViewModel, INavigatingViewModel
	{
        #region "Fields"
        private int _projectId;
        private int _bidId;
        /// <summary>
        /// Set when incoming navigation data names a different project or bid, and cleared only
        /// after a load that reaches the display step, so a failed or empty fetch leaves it set.
        /// </summary>
        private bool _isRefreshRequired;
        private string _title;
        private string _searchBarText;
        private bool _isCancelButtonVisible;
        private bool _isNoResultsScreenVisible;
        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// Holds the last fetched list; searches filter this cache rather than calling the service
        /// again.
        /// </summary>
        private List<BidBidderConversation> _allBidConversations;
        /// <summary>
        /// The subset of the cached list that matches the current search text, rebuilt by every
        /// FilterItemsAsync call and read by SetupConversationsForDisplay.
        /// </summary>
        private List<BidBidderConversation> _filteredBidConversations;
        private ProjectStatus _projectStatus;
        #endregion

        #region "Constructor"		
        public BidConversationsPageViewModel(
			    ICommunicationService communicationService,
                IAnalyticsService analyticsService,
                IMessageDialogService dialogService,
                IUserDataHelper userDataHelper,
                INavigationHelper navigationHelper) : base(analyticsService,
                                                dialogService,
                                                userDataHelper,
                                                navigationHelper)
        {
            _communicationService = communicationService;

            _allBidConversations = new List<BidBidderConversation>();
            _filteredBidConversations = new List<BidBidderConversation>();

            // Load passes a 300-second span to the refresh check, while Retry and RefreshData pass
            // 1 second, so user-driven reloads are throttled far less than page loads.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            RefreshData = BaseCommand.FromTask(async () => await RefreshDataAsync());
            SearchBarText = string.Empty;
            // The command parameter is cast to string, so the view must bind the search text as
            // the parameter.
            SearchItems = BaseCommand.FromTask(async s => await SearchConversationsAsync((string)s));
            CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());
            BidConversations = new ObservableRangeCollection<Grouping<string, BidConversationDisplayModel>>();
            NavigateToConversation = BaseCommand.FromTask<BidConversationDisplayModel>(async s => await NavigateToConversationAsync(s));
        }
        #endregion

        #region "Properties"
        #region "IViewModelBase"
        public override object TransferredData
		{
            set
            {
                // Any other value, including null, is ignored and the previous ids, title and
                // status stay as they were.
                if (!(value is BidConversationsPageDataTransfer dataTransfer))
                {
                    return;
                }

                // Compared before the fields are overwritten. For example, ids start at 0, so the
                // first arrival with project 5 and bid 12 sets the flag; arriving again with 5 and
                // 12 leaves it false and lets the cached list be reused.
                _isRefreshRequired = _projectId != dataTransfer.ProjectId ||
                    _bidId != dataTransfer.BidId;

                _projectId = dataTransfer.ProjectId;
                _bidId = dataTransfer.BidId;
                PageTitle = dataTransfer.BidName;
                _projectStatus = dataTransfer.ProjectStatus;
            }
        }
		#endregion
		#region "IBidConversationsPageViewModel"
        public bool IsNoResultsScreenVisible
        {
            get => _isNoResultsScreenVisible;
            set
            {
                _isNoResultsScreenVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                _isCancelButtonVisible = value;
                OnPropertyChanged();
            }
        }

        public string SearchBarText
        {
            get => _searchBarText;
            set
            {
                _searchBarText = value;
                OnPropertyChanged();
            }
        }

        public string PageTitle
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        public ICommand CancelSearch { get; }
        public ICommand SearchItems { get; }
        public ICommand NavigateToConversation { get; }
        public ICommand RefreshData { get; }
        public ObservableRangeCollection<Grouping<string, BidConversationDisplayModel>> BidConversations { get; set; }
		#endregion
		#endregion

        #region "Delegates"
        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so both views of the
        /// property share one value.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }
        #endregion

        #region "BaseViewModel Overrides"
        /// <summary>
        /// Empties both lists and the displayed groups and resets the search state.
        /// </summary>
        protected override Task ClearModelData()
		{
            return ResetUIAsync();
		}
		#endregion
		#region "Private Methods"
        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(300);
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task RetryLoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(1);
            LoadCompleted = true;
            IsBusy = false;
        }

        /// <summary>
        /// The finally block clears the refresh indicator whatever the load outcome.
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

        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // The fetch runs only if the bid changed, nothing is displayed yet, or
                // NeedsToRefresh reports the given span has passed; otherwise the current display
                // is kept.
                if (!(_isRefreshRequired || !BidConversations.Any() ||
                    NeedsToRefresh(System.TimeSpan.FromSeconds(secondsBetweenLoads))))
                {
                    return;
                }

                _allBidConversations = await _communicationService.GetBidBidderConversationList(_bidId);

                // A null result is treated as a failed call. The UI is cleared and a message is
                // shown, and the refresh time is not updated.
                if (_allBidConversations == null)
                {
                    await ResetUIAsync();
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                // An empty result resets the UI, which also clears the search text, then shows the
                // no-results screen. Because the groups stay empty, the next load fetches again.
                if (!_allBidConversations.Any())
                {
                    await ResetUIAsync();
                    IsNoResultsScreenVisible = true;
                    return;
                }

                // Reapplies the current search text, so a refresh keeps the user's filter.
                await FilterItemsAsync(SearchBarText);
                await SetupConversationsForDisplay();

                // Recorded only after the display is built, so throttling starts from the last
                // successful load.
                LastRefreshTime = System.DateTime.UtcNow;
                ShowErrorScreen = false;
                _isRefreshRequired = false;
            }
            catch (System.Exception ex)
            {
                // Exceptions go to ErrorHappened instead of propagating out of the command.
                ErrorHappened(ex);
            }
        }

        private async Task FilterItemsAsync(string searchText)
        {
            // A new list on each call means an earlier filter never carries into the next one.
            _filteredBidConversations = new List<BidBidderConversation>();

            if (_allBidConversations == null)
            {
                return;
            }

            // Blank text, as judged by IsBlank, copies the whole cached list.
            if (searchText.IsBlank())
            {
                _filteredBidConversations.AddRange(_allBidConversations);
                return;
            }

            // Case-insensitive substring match on either the bidder name or the description; for
            // example, "smi" matches a bidder named "Smith Roofing".
            var filtered = _allBidConversations.Where(i => i.BidderDisplayName.ToLowerInvariant().Contains(searchText.ToLowerInvariant()) ||
                                                           i.ConversationDescription.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();

            _filteredBidConversations.AddRange(filtered);
            await Task.CompletedTask;
        }

        private async Task SearchConversationsAsync(string text)
        {
            await FilterItemsAsync(text);
            await SetupConversationsForDisplay();
        }

        private async Task CancelSearchAsync()
        {
            // Clearing the text and hiding the cancel button and no-results screen first means the
            // refilter with empty text restores the full list.
            SearchBarText = string.Empty;
            IsCancelButtonVisible = false;
            IsNoResultsScreenVisible = false;

            await FilterItemsAsync(string.Empty);
            await SetupConversationsForDisplay();
        }

        private async Task SetupConversationsForDisplay()
        {
            // No matches shows the no-results screen and empties the groups, leaving the cached
            // list intact.
            if (!_filteredBidConversations.Any())
            {
                IsNoResultsScreenVisible = true;
                BidConversations.Clear();
                return;
            }

            IsNoResultsScreenVisible = false;
            // Sorted newest first before grouping. GroupBy keeps the order in which keys first
            // appear and the order of items inside each key, so each group is newest first and the
            // group holding the newest conversation comes first.
            var bidConversations = _filteredBidConversations.OrderByDescending(i => i.ConversationDateTime).Select(GetDisplayModel)
                                                            .GroupBy(k => k.GroupHeader)
                                                            .Select(k => new Grouping<string, BidConversationDisplayModel>(k.Key, k))
                                                            .ToList();
            
            // Replaces the whole collection in one call instead of clearing and adding items one
            // by one.
            BidConversations.ReplaceRange(bidConversations);
            await Task.CompletedTask;
        }

        private async Task ResetUIAsync()
        {
            BidConversations.Clear();
            // Null-conditional in case either list has not been assigned.
            _allBidConversations?.Clear();
            _filteredBidConversations?.Clear();

            IsNoResultsScreenVisible = false;
            IsCancelButtonVisible = false;
            SearchBarText = string.Empty;

            await Task.CompletedTask;
        }

        private async Task NavigateToConversationAsync(BidConversationDisplayModel item)
        {
            // The thread is identified by the bidder id, so each bidder on this bid has one
            // thread, opened as a bid comment under the current project and its status.
            var dataTransfer = new ConversationThreadPageDataTransfer()
            {
                CType = CommentType.Bid,
                ProjectId = _projectId,
                ThreadId = item.BidderId,
                ThreadName = item.BidderDisplayName,
                ProjectStatus = _projectStatus
            };

            await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer);
            await Task.CompletedTask;
        }

        private BidConversationDisplayModel GetDisplayModel(BidBidderConversation conversation) =>
            new BidConversationDisplayModel()
            {
                ConversationDescription = conversation.ConversationDescription,
                BidderId = conversation.BidderId,
                BidderDisplayName = conversation.BidderDisplayName,
                ConversationDateTime = conversation.ConversationDateTime,
                HasConversation = conversation.HasConversation,
                GroupHeader = conversation.HasConversation ? TranslateExtension.GetValue("RecentConversations", true, false) : TranslateExtension.GetValue("NoResponse", true, false)
            };
        #endregion

        /// <summary>
        /// When a message view model reports that a new message was sent, LastRefreshTime drops to
        /// DateTime.MinValue, so the next load's NeedsToRefresh check sees the earliest possible
        /// time.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            // The double negation means the type argument must be exactly IMessageBaseViewModel,
            // and the data must be a bool that is true.
            if (!(typeof(T) != typeof(IMessageBaseViewModel)) && (dataToReceive is bool newMessageSent) && newMessageSent)
            {
                LastRefreshTime = System.DateTime.MinValue;
            }
        }
	}
}
