/*
 * Shows a one-row list page whose behaviour all comes from a
 * DefaultOneRowDisplayListPageDataTransfer. Its ServiceCallMethod loads the data, SearchMethod
 * filters it, DisplayModelConversionMethod turns it into rows, and GetSelectedItemMethod handles a
 * tap. TransferredData must be assigned before Load or Retry, because the load dereferences the
 * stored transfer object. The loaded result is kept untouched, and each search filters from it, so
 * successive searches never narrow an already narrowed list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.Enums.Shared;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs;
using SyreRa.Components.DisplayModels;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.Shared
{
    public class DefaultOneRowDisplayListPageViewModel : SyreRaSearchViewModel, IDefaultOneRowDisplayListPageViewModel
    {
        #region Fields

        string _pageTitle;
        string _projectCurrencySymbol;
        /// <summary>
        /// The last result from ServiceCallMethod. It is held as object because its shape is known
        /// only to the transfer delegates.
        /// </summary>
        object _originalList;
        /// <summary>
        /// The subset currently shown: the full list when the search is blank, otherwise
        /// SearchMethod's result.
        /// </summary>
        object _searchedList;
        DefaultOneRowDisplayListPageDataTransfer _dataTransfer;
        DefaultOneRowListPageType _pageType;
        bool _isSearchEnabled;

        #endregion

        #region .ctors

        public DefaultOneRowDisplayListPageViewModel(
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(
                analyticsService,
                dialogService,
                userDataHelper,
                navigationHelper)
        {
            // Load passes the shared refresh interval to ServiceCallMethod, while Retry passes 1.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            DisplayList = new ObservableRangeCollection<SelectableItemDisplayModel>();
            HandleListItemSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(async u => await HandleListItemSelectedAsync(u));
        }

        #endregion

        #region Properties

        public ObservableRangeCollection<SelectableItemDisplayModel> DisplayList { get; set; }

        public string ProjectCurrencySymbol
        {
            get => _projectCurrencySymbol;
            set
            {
                _projectCurrencySymbol = value;
                OnPropertyChanged(nameof(ProjectCurrencySymbol));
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

        public DefaultOneRowListPageType PageType
        {
            get => _pageType;
            set
            {
                _pageType = value;
                OnPropertyChanged(nameof(PageType));
            }
        }

        public bool IsSearchEnabled
        {
            get => _isSearchEnabled;
            set
            {
                _isSearchEnabled = value;
                OnPropertyChanged(nameof(IsSearchEnabled));
            }
        }

        public ICommand HandleListItemSelected { get; }

        #region Overrides

        public override object TransferredData
        {
            set
            {
                // Other value types are ignored, so the previous configuration and search text
                // stay in place.
                if (!(value is DefaultOneRowDisplayListPageDataTransfer)) return;

                _dataTransfer = (DefaultOneRowDisplayListPageDataTransfer)value;
                PageTitle = _dataTransfer.PageTitle;
                ProjectCurrencySymbol = _dataTransfer.ProjectCurrencySymbol;
                PageType = _dataTransfer.PageType;
                IsSearchEnabled = _dataTransfer.IsSearchEnabled;
                // Clears the search text so a newly configured page does not start with a stale
                // query.
                SearchBarText = string.Empty;
            }
        }

        #endregion

        #endregion

        #region Methods

        protected override Task ClearModelData()
        {
            DisplayList.Clear();

            return Task.CompletedTask;
        }

        #region Overrides

        /// <summary>
        /// Loads through the transfer's service call, resets the filter to the full list and
        /// rebuilds the rows. On an exception it clears the rows and reports the error. IsBusy and
        /// LoadCompleted are restored after either path.
        /// </summary>
        async Task LoadDataAsync(int secondsToRefresh)
        {
            IsBusy = true;
            LoadCompleted = false;

            try
            {
                _originalList = await _dataTransfer.ServiceCallMethod(secondsToRefresh);

                // Ignores any text still in the search bar, so a reload always shows the whole
                // list.
                FilterResponseListBySearchStringAsync(string.Empty);

                BuildDisplayList();
                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                DisplayList.Clear();
                ErrorHappened(e);
            }

            IsBusy = false;
            LoadCompleted = true;
        }

        protected override Task PerformSearchAsync(string searchBarText)
        {
            FilterResponseListBySearchStringAsync(searchBarText);
            BuildDisplayList();

            return Task.CompletedTask;
        }

        protected override Task CancelSearchAsync()
        {
            FilterResponseListBySearchStringAsync(string.Empty);
            BuildDisplayList();

            return Task.CompletedTask;
        }

        protected override Task NavigateToFilterPageAsync()
        {
            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Blank text selects the full list. Otherwise SearchMethod decides, and when SearchMethod
        /// is null the searched list becomes null.
        /// </summary>
        void FilterResponseListBySearchStringAsync(string searchText)
        {
            if (searchText.IsBlank())
                _searchedList = _originalList;
            else
                _searchedList = _dataTransfer.SearchMethod?.Invoke(_originalList, searchText);
        }

        void BuildDisplayList()
        {
            // A result that is not an IEnumerable<object> (such as null) skips the empty check,
            // and the conversion delegate receives it as it is.
            var list = _searchedList as IEnumerable<object>;
            // An empty result shows the no-results screen and returns early, so DisplayList keeps
            // its previous rows.
            if (list != null && list.IsEmpty())
            {
                IsNoResultsScreenVisible = true;
                return;
            }

            IsNoResultsScreenVisible = false;

            var listItems = _dataTransfer.DisplayModelConversionMethod(_searchedList);
            DisplayList.ReplaceRange(listItems);
        }

        /// <summary>
        /// The selection callback receives the row's TypeId and the full original list, not the
        /// filtered one. The page pops afterwards only when ShouldPopOutAfterSelect is set.
        /// </summary>
        async Task HandleListItemSelectedAsync(SelectableItemDisplayModel displayModel)
        {
            _dataTransfer.GetSelectedItemMethod?.Invoke(displayModel.TypeId, _originalList);

            if (_dataTransfer.ShouldPopOutAfterSelect)
                await NavigationHelper.PopAsync(Navigation);
        }

        #endregion
    }
}
