/*
 * Lists the user's projects so that one can be picked for a new message, with a text search done
 * on the device. A load fetches projects in three statuses into _allProjects. Each search then
 * filters that copy into _filteredProjects by the current search text, and
 * SetupProjectsForDisplayAsync copies the result into the bound Projects collection and shows or
 * hides the no-results screen. Load, Retry and pull-to-refresh share one load routine but pass
 * different refresh spans. Picking a project opens the compose page as a modal with that project's
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using MvvmHelpers;
using System.Windows.Input;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.NewMessage
{
    public class SelectProjectPageViewModel : NavigatingViewModel, ISelectProjectPageViewModel
    {
        int _projectId;
        ItemType _conversationType;

        /// <summary>
        /// When true, it forces a fetch even if projects are already shown and the refresh span has
        /// not passed.
        /// </summary>
        bool _isRefreshRequired;
        CommentType _title;
        string _searchBarText;

        bool _isCancelButtonVisible;
        bool _isNoResultsScreenVisible;

        readonly IProjectClientService _projectClientService;
        private List<ProjectBasicInfo> _allProjects; //Separated them so we don't fetch the data by every search action.
        private List<ProjectBasicInfo> _filteredProjects;

        public SelectProjectPageViewModel
        (
            IProjectClientService projectClientService,
            IAnalyticsService analyticsService,
            IMessageDialogService messageDialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper
        ) : base(analyticsService, messageDialogService, userDataHelper, navigationHelper)
        {
            _projectClientService = projectClientService;
            _allProjects = new List<ProjectBasicInfo>();
            _filteredProjects = new List<ProjectBasicInfo>();

            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            RefreshData = BaseCommand.FromTask(async () => await RefreshDataAsync());
            SearchBarText = string.Empty;
            // The command parameter is cast to string, so the search bar must send its text as the
            // parameter.
            SearchItems = BaseCommand.FromTask(async (s) => await SearchProjectsAsync((string)s));
            // The command parameter must be a ProjectBasicInfo; the cast throws for anything else.
            NavigateToComposeNewMessage = BaseCommand.FromTask(async (s) => await NavigateToComposeNewMessageAsync((ProjectBasicInfo)s));
            CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());
            Projects = new ObservableRangeCollection<ProjectBasicInfo>();
        }

        #region Propertiess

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

        public CommentType PageTitle
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand CancelSearch { get; }

        public ICommand SearchItems { get; }

        public ICommand NavigateToComposeNewMessage { get; }

        public ICommand RefreshData { get; }

        #endregion

        #region Public PluralProperties

        public ObservableRangeCollection<ProjectBasicInfo> Projects { get; set; }

        #endregion

        #region Model Methods

        /// <summary>
        /// Clearing the model resets the lists, the search text and the visibility flags together.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        #endregion

        #region Private Methods

        async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            // A normal Load allows a five-minute (300-second) span before refetching when projects
            // are already shown.
            await LoadDataInternalAsync(300);

            LoadCompleted = true;
            IsBusy = false;
        }

        async Task RetryLoadDataAsync()
        {
            IsBusy = true;

            // A one-second span means a retry almost always fetches again.
            await LoadDataInternalAsync(1);

            IsBusy = false;
        }

        async Task RefreshDataAsync()
        {
            try
            {
                IsRefreshing = true;
                LoadCompleted = false;

                // Like Retry, this uses a one-second span so a pull always refetches; IsRefreshing
                // drives the pull indicator and is cleared in the finally block.
                await LoadDataInternalAsync(1);

                LoadCompleted = true;
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // Skips the fetch only when no refresh is forced, the list is not empty and
                // NeedsToRefresh reports the span has not passed. An empty list always triggers a
                // fetch.
                if (!_isRefreshRequired && Projects.Any() &&
                    !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    return;
                }

                // Only active, proportionally completed and warranty projects are offered as
                // message targets.
                var projectStatus = new List<ProjectStatus>
                {
                    ProjectStatus.Active,
                    ProjectStatus.CompletedProportionally,
                    ProjectStatus.Warranty
                };

                _allProjects = await _projectClientService.GetProjectsForUser(0, projectStatus);

                // A null result is treated as a failed fetch: the screen is cleared and the
                // connection message is shown, without updating LastRefreshTime.
                if (_allProjects == null)
                {
                    await ResetUIAsync();
                    ShowErrorMessage("Please check your connection or try again later.");
                    return;
                }

                // An empty list is a valid answer, so the no-results screen is shown instead of
                // the error screen.
                if (!_allProjects.Any())
                {
                    await ResetUIAsync();

                    IsNoResultsScreenVisible = true;
                    ShowErrorScreen = false;
                    return;
                }

                IsNoResultsScreenVisible = false;
                // Reapplies the current search text to the new list, so a refresh keeps the user's
                // filter in place.
                await FilterItemsAsync(SearchBarText);
                await SetupProjectsForDisplayAsync();
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
                _isRefreshRequired = false;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// A blank search text copies every project. Otherwise the match is a substring test on the
        /// name with both sides lowercased, so "oak" matches "Oak Street Remodel". A fresh list is
        /// built on each call, so earlier results do not linger.
        /// </summary>
        async Task FilterItemsAsync(string searchText)
        {
            _filteredProjects = new List<ProjectBasicInfo>();
            if (searchText.IsBlank())
            {
                _filteredProjects.AddRange(_allProjects ?? Enumerable.Empty<ProjectBasicInfo>());

                return;
            }

            var filtered = _allProjects
                .Where(i => i.Name.ToLowerInvariant().Contains(searchText.ToLowerInvariant()))
                .ToList();

            _filteredProjects.AddRange(filtered);

            await Task.CompletedTask;
        }

        async Task SearchProjectsAsync(string text)
        {
            // Before the first fetch there is nothing to search, so searching does nothing.
            if (this._allProjects == null)
            {
                return;
            }

            await FilterItemsAsync(text);
            await SetupProjectsForDisplayAsync();
        }

        /// <summary>
        /// Clears the search and shows the full fetched list again without fetching it anew.
        /// </summary>
        async Task CancelSearchAsync()
        {
            SearchBarText = string.Empty;
            IsCancelButtonVisible = false;
            IsNoResultsScreenVisible = false;

            await FilterItemsAsync(string.Empty);
            await SetupProjectsForDisplayAsync();
        }

        async Task SetupProjectsForDisplayAsync()
        {
            // An empty filter result clears the bound list and shows the no-results screen, which
            // covers searches that match nothing.
            if (!_filteredProjects.Any())
            {
                this.Projects.Clear();
                IsNoResultsScreenVisible = true;
                return;
            }

            IsNoResultsScreenVisible = false;

            // ReplaceRange swaps the contents in one go rather than adding items one by one.
            this.Projects.ReplaceRange(_filteredProjects);

            await Task.CompletedTask;
        }

        /// <summary>
        /// Empties both cached lists as well as the bound one, so the next load cannot skip
        /// fetching because Projects still holds items.
        /// </summary>
        async Task ResetUIAsync()
        {
            Projects.Clear();
            _allProjects?.Clear();
            _filteredProjects?.Clear();
            IsNoResultsScreenVisible = false;
            IsCancelButtonVisible = false;
            SearchBarText = string.Empty;
            await Task.CompletedTask;
        }

        async Task NavigateToComposeNewMessageAsync(ProjectBasicInfo selected)
        {
            // Only the project id is passed; the compose view model takes it through
            // TransferredData as an int.
            await NavigationHelper.NavigateModalAsync<IComposeNewMessagePageViewModel>(Navigation, selected.ProjectId);
        }

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        #endregion
    }
}
