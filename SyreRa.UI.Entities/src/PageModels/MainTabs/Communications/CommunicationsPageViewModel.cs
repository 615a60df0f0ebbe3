/*
 * Backs the communications tab: it fetches the latest conversation of each project through the
 * project service, using the project group and status filters stored in preferences, sorts them
 * newest first and shows them as display models. Load, Retry and RefreshData all go through
 * LoadDataInternalAsync, which calls the service only when NeedsToRefresh accepts the given
 * interval. Searching and cancelling only re-filter the list already held in memory. A list holds
 * every fetched item, another holds the search result, and the bound collection is rebuilt from
 * that result. ReceiveData resets LastRefreshTime to DateTime.MinValue when another page signals
 * that messages changed.
 */
using Autofac;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
    /// <summary>
    /// Busy, refreshing, error and refresh-time state used below (IsBusy, IsRefreshing,
    /// ShowErrorScreen, LastRefreshTime, LoadCompleted) is inherited rather than declared here.
    /// </summary>
    public class CommunicationsPageViewModel : NavigatingViewModel, ICommunicationsPageViewModel, INavigatingViewModel
    {
        #region Fields

        private string _searchBarText;
        private bool _isCancelButtonVisible;  
        private bool _isProjectConversationsListViewVisible;
        private bool _isFilterButtonVisible;
        private bool _isNoResultsScreenVisible;
        private bool _isConversationListEmpty;

        private IPreferencesHelper _preferencesHelper;
        private IProjectClientService _projectService;

        /// <summary>
        /// Every conversation from the last successful fetch, sorted by CommentDateTime descending;
        /// it is the source for every search.
        /// </summary>
        private List<ProjectAndLatestConversations> _latestConversationBaseList;
        /// <summary>
        /// When the search text is blank this points at the same List instance as the base list;
        /// otherwise it is a new list built by the search.
        /// </summary>
        private List<ProjectAndLatestConversations> _filteredConversationList;

        #endregion

        #region Constructor

        public CommunicationsPageViewModel(
            IProjectClientService projectService,
            IPreferencesHelper preferencesHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService messageDialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, messageDialogService, userDataHelper, navigationHelper)
        {
            _projectService = projectService;
            _preferencesHelper = preferencesHelper;

            _filteredConversationList = new List<ProjectAndLatestConversations>();
            _latestConversationBaseList = new List<ProjectAndLatestConversations>();

            // IPageModel inits
            Load = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync();
            });
            Retry = BaseCommand.FromTask(async () =>
            {
                await RetryLoadDataAsync();
            });
            RefreshData = BaseCommand.FromTask(async () =>
            {
                await RefreshDataAsync();
            });

            // UI inits
            SearchBarText = string.Empty;
            IsFilterButtonVisible = true;
            // The command parameter is cast to string before the search runs, so the binding must
            // pass the search text itself.
            SearchCommunications = BaseCommand.FromTask(async s =>
            {
                await SearchConversationsAsync((string)s);
            });
            CancelSearch = BaseCommand.FromTask(async () =>
            {
                await CancelSearchAsync();
            });
            NavigateToFilterProjects = BaseCommand.FromTask(async () =>
            {
                await NavigateToFilterPageAsync();
            });
            NavigateToProjectConversations = BaseCommand.FromTask<ConversationDisplayModel>(async e =>
            {
                await NavigateToProjectConversationsAsync(e);
            });
            NavigateToSelectProject = BaseCommand.FromTask(async () =>
            {
                await NavigateToSelectProjectAsync();
            });

            // Created once; later updates go through Clear and ReplaceRange, so bindings keep this
            // same instance.
            LatestProjectConversations = new ObservableRangeCollection<ConversationDisplayModel>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets and sets the flag to show or hide the project conversations list view.
        /// </summary>
        public bool IsProjectConversationsListViewVisible
        {
            get => _isProjectConversationsListViewVisible;
            set
            {
                _isProjectConversationsListViewVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the flag to show or hide the empty conversations screen.
        /// </summary>
        public bool IsConversationsListEmpty
        {
            get => _isConversationListEmpty;
            set
            {
                _isConversationListEmpty = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the flag to show or hide the no results screen.
        /// </summary>
        public bool IsNoResultsScreenVisible
        {
            get => _isNoResultsScreenVisible;
            set
            {
                _isNoResultsScreenVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the flag to show or hide the filter button on the top left.
        /// </summary>
        public bool IsFilterButtonVisible
        {
            get => _isFilterButtonVisible;
            set
            {
                _isFilterButtonVisible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the flag to show or hide the Cancel button.
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                _isCancelButtonVisible = value;
                // Writes the filter field directly and raises its change too, so showing Cancel
                // hides the filter button and hiding Cancel shows it; setting
                // IsFilterButtonVisible does not touch Cancel in return.
                _isFilterButtonVisible = !_isCancelButtonVisible;
                this.OnPropertyChanged(nameof(IsFilterButtonVisible));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the search text from the search bar.
        /// </summary>
        public string SearchBarText
        {
            get => _searchBarText;
            set
            {
                _searchBarText = value;
                this.OnPropertyChanged();
            }
        }
        public ICommand CancelSearch { get; }
        public ICommand SearchCommunications { get; }
        public ICommand NavigateToFilterProjects { get; }
        public ICommand NavigateToProjectConversations { get; }
        public ICommand NavigateToSelectProject { get; }
        public ICommand RefreshData { get; }

        /// <summary>
        /// ReplaceRange swaps the whole contents of this collection in one call when the filtered
        /// list changes.
        /// </summary>
        public ObservableRangeCollection<ConversationDisplayModel> LatestProjectConversations { get; set; }

        /// <summary>
        /// Clearing the model data empties the lists and resets all flags and the search text
        /// through ResetUIAsync.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initial load with a 300-second interval, so opening the tab again within five minutes of
        /// a successful fetch makes no service call. IsBusy stays true for the duration, which
        /// makes the three navigation methods return without navigating.
        /// </summary>
        private async Task LoadDataAsync()
        {
            try
            {
                IsBusy = true;
                LoadCompleted = false;

                // LoadDataInternalAsync catches its own exceptions, so LoadCompleted becomes true
                // once it returns, including after an error.
                await LoadDataInternalAsync(300);

                LoadCompleted = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Retry uses a one-second interval so a fetch happens almost at once; it clears IsBusy at
        /// the end but does not set it at the start.
        /// </summary>
        private async Task RetryLoadDataAsync()
        {
            try
            {
                LoadCompleted = false;

                await LoadDataInternalAsync(1);

                LoadCompleted = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// IsRefreshing is held true only while the one-second-interval load runs and is cleared
        /// even when it fails.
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

        #endregion

        #region Private methods

        /// <summary>
        /// Shared load path: a throttle check, then the fetch, the sort, then either an empty-state
        /// reset or a re-filter with the current search text and a rebuild of the display list.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // For example, a value of 300 becomes TimeSpan.FromSeconds(300), five minutes,
                // which is passed to NeedsToRefresh.
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    var statusFilters = _preferencesHelper.ProjectStatusFilters;
                    var groupFilter = _preferencesHelper.ProjectGroupFilter;
                    var conversations = await _projectService.GetLatestConversationItems(groupFilter, statusFilters);

                    // A null result counts as a failed call: the message is shown and the method
                    // returns early, leaving LastRefreshTime, the lists and the flags below
                    // untouched.
                    if (conversations == null)
                    {
                        ShowErrorMessage("Please check your connection or try again later.");
                        return;
                    }

                    _latestConversationBaseList = conversations
                        .OrderByDescending(i => i.CommentDateTime)
                        .ToList();

                    // Updated only after a non-null response, so a failed call does not delay the
                    // next attempt.
                    LastRefreshTime = DateTime.UtcNow;

                    if (!_latestConversationBaseList.Any())
                    {
                        // With nothing returned, every list, flag and the search text are reset
                        // before the empty screen flag is raised.
                        await ResetUIAsync();
                        IsConversationsListEmpty = true;
                    }
                    else
                    {
                        // Reapplies whatever text is still in the search bar, so a refresh during
                        // a search keeps showing only matching items.
                        await FilterConversationsAsync(SearchBarText);
                        await SetupConversationsForDisplay();

                        IsConversationsListEmpty = false;
                    }
                }
     
                // Runs whether or not a fetch happened, so filter-button visibility follows the
                // current search text even when the load was skipped.
                IsFilterButtonVisible = SearchBarText.IsEmpty();
                ShowErrorScreen = false;
            }
            catch (Exception ex)
            {
                // Any exception from the service, the sort or the display rebuild ends up here; it
                // is handed to ErrorHappened instead of being rethrown.
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// Matching ignores case and looks for the text anywhere in the comment or the project
        /// name, e.g. "roof" matches a project named "Roof Repair" even when its comment does not
        /// contain the word.
        /// </summary>
        private async Task FilterConversationsAsync(string searchText)
        {
            // If the search text is blank, we can assume that this method was called as part of the load workflow,
            // in which case we should assume that we shouldn't filter but just let everything be displayed.
            // Otherwise, we have to filter against search text.
            if (searchText.IsBlank())
            {
                _filteredConversationList = _latestConversationBaseList;
            }
            else
            {
                _filteredConversationList = _latestConversationBaseList
                    .Where(i => i.CommentText.ToLowerInvariant().Contains(searchText.ToLowerInvariant())
                        || i.ProjectName.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
            }

            // The work is synchronous; awaiting a completed task only keeps the method awaitable.
            await Task.CompletedTask;
        }

        private async Task SearchConversationsAsync(string text)
        {
            try
            {
                // When the last fetch returned nothing there is nothing to search, so the current
                // screens stay as they are.
                if (IsConversationsListEmpty)
                {
                    return;
                }

                await FilterConversationsAsync(text);
                await SetupConversationsForDisplay();
            }
            catch (Exception ex)
            {
                // Search failures are only logged; no error screen or message is shown.
                LogException(ex);
            }
        }

        /// <summary>
        /// Clearing the text and hiding Cancel (which shows the filter button) comes before
        /// re-filtering with an empty string, so the full base list is shown again.
        /// </summary>
        private async Task CancelSearchAsync()
        {
            try
            {
                SearchBarText = string.Empty;
                IsCancelButtonVisible = false;
                await FilterConversationsAsync(string.Empty);
                await SetupConversationsForDisplay();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// An empty filtered list clears the bound collection and shows the no-results screen;
        /// otherwise the list view is shown and filled with a display model for each filtered item.
        /// </summary>
        private async Task SetupConversationsForDisplay()
        {
            if (!_filteredConversationList.Any())
            {
                LatestProjectConversations.Clear();
                IsProjectConversationsListViewVisible = false;
                IsNoResultsScreenVisible = true;
            }
            else
            {
                IsProjectConversationsListViewVisible = true;
                IsNoResultsScreenVisible = false;

                LatestProjectConversations.ReplaceRange(_filteredConversationList.Select(GetDisplayModel));
                // Recomputed from the bound collection after the replacement, so visibility
                // matches what was actually added.
                IsProjectConversationsListViewVisible = LatestProjectConversations.Any();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// The null-conditional calls allow either list field to be null.
        /// </summary>
        private async Task ResetUIAsync()
        {
            LatestProjectConversations.Clear();
            _latestConversationBaseList?.Clear();
            _filteredConversationList?.Clear();

            IsConversationsListEmpty = false;
            IsNoResultsScreenVisible = false;
            IsProjectConversationsListViewVisible = false;
            // Hiding Cancel first sets the filter field to true, and the next line sets it back to
            // false, so after a reset both buttons are hidden.
            IsCancelButtonVisible = false;
            IsFilterButtonVisible = false;
            SearchBarText = string.Empty;

            await Task.CompletedTask;
        }

        private async Task NavigateToFilterPageAsync()
        {
            // Blocked during the initial load, which is the only step here that sets IsBusy to
            // true.
            if (IsBusy) return;

            await NavigationHelper.NavigateAsync<IProjectsFilterPageViewModel>(Navigation);
        }
        
        /// <summary>
        /// Only the project fields of the tapped item are passed on, with IsSingleProjectUser set
        /// to false, and the page opens modally.
        /// </summary>
        private async Task NavigateToProjectConversationsAsync(ConversationDisplayModel selectedConversation)
        {
            if (IsBusy) return;

            // Create the object to pass to the conversations page
            var selected = new ConversationsPageDataTransfer
            {
                IsSingleProjectUser = false,
                ProjectName = selectedConversation.ProjectName,
                ProjectId = selectedConversation.ProjectId,
                ProjectStatus = selectedConversation.ProjectStatus
            };

            // Go to actual conversation page (not the master view) 
            await NavigationHelper.NavigateModalAsync<IConversationsPageViewModel>(Navigation, selected);
        }

        /// <summary>
        /// Opens the project picker modally, again skipped while busy.
        /// </summary>
        private async Task NavigateToSelectProjectAsync()
        {
            if (IsBusy) return;

            await NavigationHelper.NavigateModalAsync<ISelectProjectPageViewModel>(Navigation);
        }

        /// <summary>
        /// Copies the fetched fields into a display model; CommentType becomes CType and Status
        /// becomes ProjectStatus.
        /// </summary>
        private ConversationDisplayModel GetDisplayModel(ProjectAndLatestConversations conversation)
        {
            return new ConversationDisplayModel
            {
                AssociatedItemName = conversation.AssociatedItemName,
                CommentDateTime = conversation.CommentDateTime,
                CType = conversation.CommentType,
                PrimaryPhotoUri = conversation.PrimaryPhotoUri,
                ProjectId = conversation.ProjectId,
                ProjectName = conversation.ProjectName,
                UserDisplayName = conversation.UserInfoData?.UserOId == UserInfo?.UserOId
                            ? "You"
                            : conversation.UserInfoData?.DisplayName ?? "",
                ProjectStatus = conversation.Status
            };
        }
        #endregion

        #region INavigatingViewModel methods

        /// <summary>
        /// Allows the calling View to receive data to update the view model
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            // this is sent from the message page after someone has sent a message for overall comms list refresh
            // or for the sync button on the receiving side
            if (dataToReceive is string receivedValue && receivedValue == Constants.PresentationConstants.UpdateCommunications)
            {
                // Setting the oldest possible time means NeedsToRefresh sees no recent refresh at
                // the next load, whatever interval is passed.
                LastRefreshTime = DateTime.MinValue;
            }
            else if (typeof(T) == typeof(IMessageBaseViewModel) && dataToReceive is bool received && received == true)
            {
                // A true bool from the message view model type has the same effect; any other type
                // or value is ignored.
                LastRefreshTime = DateTime.MinValue;
            }
        }
        #endregion

        #region INavigatingViewModel properties

        /// <summary>
        /// The interface property reads and writes the inherited IsBusy, so callers through
        /// INavigatingViewModel share the same flag that guards navigation.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}
