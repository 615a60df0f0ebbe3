/*
 * Drives a page that shows a project's specifications and selections as an accordion of categories
 * and their items, narrowed by search text. A project id arrives through TransferredData, which
 * also resets the refresh clock when the id changes. The load, retry and pull-to-refresh commands
 * all call LoadDataInternalAsync, which fetches the basic info list, filters it and builds the
 * accordion. The full list and the filtered list are shared fields, so the filter step has to run
 * before the display step, which reads both. ResetUI empties both lists and turns search off until
 * a later load turns it back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.Accordion;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.PageModels.MainTabs;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    public class SpecAndSelectionsPageViewModel : SyreRaSearchViewModel, ISpecAndSelectionsPageViewModel
    {
        private bool _isAccordionRefreshing;
        private string _pageSubTitle;
        private string _pageTitle;
        private int _projectId;
        /// <summary>
        /// Holds every item fetched for the project, one entry per selection item, each carrying
        /// its category id and name.
        /// </summary>
        private List<SelectionItemBasicInfo> _allSpecAndSelectionCategories;
        /// <summary>
        /// Holds the entries that passed the last filter; with blank search text it is the same
        /// list object as the full list, so clearing one clears the other.
        /// </summary>
        private List<SelectionItemBasicInfo> _searchResults;

        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly ISpecsAndSelectionsRepository _specsAndSelectionsRepository;
        private ObservableRangeCollection<AccordionItemBranchDisplayModel> _accordionItems;

        public SpecAndSelectionsPageViewModel(
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            ISpecsAndSelectionsRepository specsAndSelectionsRepository) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _specsAndSelectionsRepository = specsAndSelectionsRepository;
            // Each command wraps one private async method, so the view only binds to commands.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            RefreshAccordion = BaseCommand.FromTask(async () => await RefreshAccordionItems());
            NavigateToSelectionDetails = BaseCommand.FromTask<AccordionLeafDisplayModel>(async (u) => await NavigateToSelectionDetailsAsync(u));
            // Starts as an empty collection, but later steps set it to null when there is nothing
            // to show.
            AccordionItems = new ObservableRangeCollection<AccordionItemBranchDisplayModel>();
        }

        public override object TransferredData
        {
            set
            {
                // Any value that is not an int is ignored and leaves the current project
                // unchanged.
                var projectIdTransferData = 0;
                if (value is int data)
                    projectIdTransferData = data;
                else return;

                // Setting the last refresh time to its minimum forces the next load to fetch again
                // instead of reusing the previous project's data.
                if (_projectId != projectIdTransferData)
                    LastRefreshTime = DateTime.MinValue;

                _projectId = projectIdTransferData;
                LocalStorageDocuments = new List<string>() { SpecsAndSelectionRepositoryConstants.GetSpecsAndSelectionBasicInfoListDocumentId(projectIdTransferData) };

                PageSubTitle = _currentProjectHelper.ProjectName;
                PageTitle = GetTranslation("SpecsAndSelections", false, false);
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public string PageSubTitle
        {
            get => _pageSubTitle;
            set
            {
                _pageSubTitle = value;
                OnPropertyChanged(nameof(PageSubTitle));
            }
        }

        public ICommand NavigateToSelectionDetails { get; }
        public ObservableRangeCollection<AccordionItemBranchDisplayModel> AccordionItems
        {
            get => _accordionItems;
            set
            {
                _accordionItems = value;
                OnPropertyChanged(nameof(AccordionItems));
            }
        }

        public bool IsAccordionRefreshing
        {
            get => _isAccordionRefreshing;
            set
            {
                _isAccordionRefreshing = value;
                OnPropertyChanged(nameof(IsAccordionRefreshing));
            }
        }
        /// <summary>
        /// Pull-to-refresh passes a one-second window rather than the longer default used by the
        /// first load, so a manual refresh fetches again almost at once.
        /// </summary>
        public ICommand RefreshAccordion { get; }
        private async Task RefreshAccordionItems()
        {
            try
            {
                await LoadDataInternalAsync(1);
            }
            catch (Exception ex)
            {
                ReportLoadFailure(ex);
            }
            finally
            {
                // The pull-to-refresh indicator is cleared whether or not the load succeeds.
                IsAccordionRefreshing = false;
            }
        }
        /// <summary>
        /// Turns search on before loading; ReportLoadFailure turns it back off if the load throws.
        /// </summary>
        private async Task LoadDataAsync()
        {
            try
            {
                IsBusy = true;
                LoadCompleted = false;
                CanPerformSearch = true;

                await LoadDataInternalAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
            }
            catch (Exception ex)
            {
                ReportLoadFailure(ex);
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
                // Runs in the finally block, so the detail list is requested even after a failed
                // or skipped basic load.
                await LoadSelectionDetailsList();
            }
        }

        /// <summary>
        /// Shared by every load path: it empties the lists and accordion, logs the user id with the
        /// error message, then hands the exception to the base error handling.
        /// </summary>
        private void ReportLoadFailure(Exception ex)
        {
            ResetUI();
            LogEvent("SpecsAndSelectionsPageFailed", $"{UserData.UserId}/n{ex.Message}");
            ErrorHappened(ex);
        }

        /// <summary>
        /// The returned detail list is discarded here, and a failure is only logged, without
        /// showing an error to the user.
        /// </summary>
        private async Task LoadSelectionDetailsList()
        {
            try
            {
                await _specsAndSelectionsRepository.GetSelectionItemDetailList(_projectId);
            }
            catch(Exception ex)
            {
                LogEvent("SpecsAndSelectionDetailsListLoadingFailed", $"{UserData.UserId}/n{ex.Message}");
            }
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            // When the data is still fresh, nothing is fetched and the current accordion stays as
            // it is.
            if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))) return;

            var response = await _specsAndSelectionsRepository.GetSelectionItemBasicInfosAsync(_currentProjectHelper.ProjectId, true);
            _allSpecAndSelectionCategories = response.SelectionItemBasicInfoDTOList;

            // An empty response shows the no-results screen without updating the last refresh
            // time, so the next load fetches again.
            if (!_allSpecAndSelectionCategories.Any())
            {
                ShowErrorScreen = false;
                ResetUI();
                IsNoResultsScreenVisible = true;
                return;
            }

            // Applies the current search text, so a refresh keeps the user's filter in place.
            await FilterSelectionsBySearchStringAsync(SearchBarText);
            await SetupSelectionsForDisplay();

            // Set only after the accordion is built, so a load that throws leaves the clock alone
            // and a retry will fetch.
            LastRefreshTime = DateTime.UtcNow;
            ShowErrorScreen = false;
            CanPerformSearch = true;
        }
        private async Task NavigateToSelectionDetailsAsync(AccordionLeafDisplayModel displayModel)
        {
            // Wraps the tapped leaf's id and name into a transfer object for the details page,
            // which opens as a modal.
            LogEvent("Loading Spec", "");

            var dataTransfer = new SpecAndSelectionDetailsPageDataTransfer
            {
                SelectionId = displayModel.Id,
                SelectionName = displayModel.Name,
            };

            await NavigationHelper.NavigateModalAsync<ISpecAndSelectionDetailsPageViewModel>(Navigation, dataTransfer);
        }

        /// <summary>
        /// Retry sets the busy and completed flags and restores them whether or not the load
        /// succeeds; failures are reported like those of the normal load.
        /// </summary>
        private async Task RetryLoadDataAsync()
        {
            // Unlike LoadDataAsync, retry clears the banner and error screen first, uses the
            // one-second window, and does not request the detail list.
            HideBanner();
            ShowErrorScreen = false;
            LoadCompleted = false;
            IsBusy = true;

            try
            {
                await LoadDataInternalAsync(1);
            }
            catch (Exception ex)
            {
                ReportLoadFailure(ex);
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            // Does nothing before data is loaded, when the list is empty, or after ResetUI has
            // turned search off.
            if (_allSpecAndSelectionCategories.IsNull() || !_allSpecAndSelectionCategories.Any() || !CanPerformSearch) return;

            await FilterSelectionsBySearchStringAsync(searchBarText);
            await SetupSelectionsForDisplay();
        }
        protected override async Task CancelSearchAsync()
        {
            // Passing empty text makes the filter return the full list, which restores every
            // category.
            if (_allSpecAndSelectionCategories.IsNull()) return;

            await FilterSelectionsBySearchStringAsync(string.Empty);
            await SetupSelectionsForDisplay();
        }
        protected override Task NavigateToFilterPageAsync() => null;

        private async Task FilterSelectionsBySearchStringAsync(string searchText)
        {
            // Blank text skips filtering; the full list itself becomes the result.
            if (searchText.IsBlank())
            {
                _searchResults = _allSpecAndSelectionCategories;
                return;
            }

            // Matching is a case-insensitive substring test on either the category name or the
            // item name, so "sink" matches the item "Kitchen Sink" in the category "Plumbing".
            var normalizedSearchText = searchText.ToLowerInvariant();

            _searchResults = _allSpecAndSelectionCategories.Where(c =>
                                                                    c.CategoryName.ToLowerInvariant().Contains(normalizedSearchText)
                                                                    || c.SelectionItemName.ToLowerInvariant().Contains(normalizedSearchText))
                                                                    .ToList();

            await Task.CompletedTask;
        }

        private async Task SetupSelectionsForDisplay()
        {

            // No match, or an empty list, sets the accordion to null and shows the no-results
            // screen.
            if (!_searchResults.Any())
            {
                AccordionItems = null;
                IsNoResultsScreenVisible = true;
                return;
            }

            IsNoResultsScreenVisible = false;

            // Each result becomes a branch for its category, but the branch's leaves come from the
            // full list, so a category matched by name shows all of its items.
            var displayList = _searchResults.Select(c =>
            {
                var branchDisplayModel = new AccordionItemBranchDisplayModel
                {
                    HeaderText = c.CategoryName,
                    ItemId = c.CategoryId,
                    Leaves = _allSpecAndSelectionCategories
                    .Where(x => x.CategoryId == c.CategoryId)
                    .Select(x => new AccordionLeafDisplayModel
                    {
                        Name = x.SelectionItemName,
                        Id = x.SelectionItemId
                    }).OrderBy(x => x.Name).ToList()
                };

                // Check if any of the leaves match the search text to expand the branch if it does.
                if (!string.IsNullOrEmpty(SearchBarText))
                {
                    // This narrowing reads SearchBarText, not the text passed to the filter; for
                    // example, searching "sink" gives Plumbing the leaves Faucet and Sink, then
                    // narrows them to Sink and expands the branch.
                    var normalizedSearchText = SearchBarText.ToLowerInvariant();

                    var matchingLeaves = branchDisplayModel.Leaves.Where(x => x.Name.ToLowerInvariant().Contains(normalizedSearchText));
                    if (matchingLeaves.Any())
                    {
                        branchDisplayModel.Leaves = matchingLeaves.OrderBy(x => x.Name).ToList();
                        branchDisplayModel.IsExpanded = true;
                    }
                }
                return branchDisplayModel;
            }).GroupBy(c => c.ItemId).Select(c => c.First()).OrderBy(c => c.HeaderText);

            // The query is deferred and runs only here, when the collection enumerates it.
            AccordionItems = new ObservableRangeCollection<AccordionItemBranchDisplayModel>(displayList);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Clearing the page's data uses the same reset as a failed load.
        /// </summary>
        protected override Task ClearModelData()
        {
            ResetUI();
            return Task.CompletedTask;
        }
        private void ResetUI()
        {
            // Lists are cleared in place and the null checks cover calls made before any data has
            // loaded.
            _allSpecAndSelectionCategories?.Clear();
            _searchResults?.Clear();

            // Turning search off makes PerformSearchAsync return early until a load sets this flag
            // again.
            CanPerformSearch = false;
            AccordionItems = null;
            IsNoResultsScreenVisible = false;
        }
    }
}
