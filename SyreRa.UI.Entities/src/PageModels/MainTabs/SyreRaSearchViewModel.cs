using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs
{
    /// <summary>
    /// Base for search screens. Derived pages supply the search, cancel and filter-page actions.
    /// The filter button is shown only when the page allows it and no search is being cancelled.
    /// </summary>
    public abstract class SyreRaSearchViewModel : NavigatingViewModel, ISyreRaSearchViewModel, INavigatingViewModel
    {
        private bool _isCancelButtonVisible;
        private bool _isFilterButtonVisible;
        private bool _isNoResultsScreenVisible;
        private bool _shouldShowFilterButton;
        private string _searchBarText;

        protected SyreRaSearchViewModel(
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(analyticsService,
                                               dialogService,
                                               userDataHelper,
                                               navigationHelper)
        {
            // Starts empty rather than null, so the first Search passes an empty string.
            SearchBarText = string.Empty;

            // Must be set before IsFilterButtonVisible. The filter setter ANDs with this flag,
            // which is still false at this point, so the reverse order would leave the button
            // hidden.
            ShouldShowFilterButton = true;
            IsFilterButtonVisible = true;

            CancelSearch = BaseCommand.FromTask(() => CancelBaseSearchAsync());
            Search = BaseCommand.FromTask(() => PerformBaseSearchAsync());
            NavigateToFilterPage = BaseCommand.FromTask(() => NavigateToFilterPageAsync());
        }

        public bool CanPerformSearch { get; set; }

        /// <summary>
        /// Determines whether or not the cancel button is visible.
        /// When this has its value set to either true or false, the
        /// <see cref="IsFilterButtonVisible"/> will be updated accordingly.
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                _isCancelButtonVisible = value;

                // The filter setter also applies ShouldShowFilterButton, so showing Cancel always
                // hides Filter. Hiding Cancel shows Filter only if the page allows it.
                IsFilterButtonVisible = !_isCancelButtonVisible;
                OnPropertyChanged(nameof(IsFilterButtonVisible));
                OnPropertyChanged(nameof(IsCancelButtonVisible));
            }
        }

        /// <summary>
        /// Determines whether or not the filter button is visible. This is bound
        /// to the binding which also checks whether the filter button should
        /// be shown for each page that inherits this view model.
        /// </summary>
        public bool IsFilterButtonVisible
        {
            get => _isFilterButtonVisible;

            set
            {
                // The value is stored ANDed with ShouldShowFilterButton. Setting true on a page
                // that disallows filtering still stores false.
                _isFilterButtonVisible = value && ShouldShowFilterButton;
                OnPropertyChanged(nameof(IsFilterButtonVisible));
            }
        }

        /// <summary>
        /// Determines whether or not the filter button on the searchbar is
        /// shown on a particular page. This is checked along with the
        /// <see cref="_isCancelButtonVisible"/> to determine the visibility of
        /// the <see cref="IsFilterButtonVisible"/>.
        /// </summary>
        public bool ShouldShowFilterButton
        {
            get => _shouldShowFilterButton;
            set
            {
                _shouldShowFilterButton = value;

                // Recomputes from both flags, so turning this back on restores the button only
                // while Cancel is hidden.
                IsFilterButtonVisible = _shouldShowFilterButton && !_isCancelButtonVisible;
                OnPropertyChanged(nameof(IsFilterButtonVisible));
            }
        }

        public bool IsNoResultsScreenVisible
        {
            get => _isNoResultsScreenVisible;

            set
            {
                _isNoResultsScreenVisible = value;
                OnPropertyChanged(nameof(IsNoResultsScreenVisible));
            }
        }

        public string SearchBarText
        {
            get => _searchBarText;

            set
            {
                _searchBarText = value;
                OnPropertyChanged(nameof(SearchBarText));
            }
        }

        protected abstract Task PerformSearchAsync(string searchBarText);

        protected abstract Task CancelSearchAsync();

        protected abstract Task NavigateToFilterPageAsync();

        protected override Task ClearModelData()
        {
            SearchBarText = string.Empty;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Performs a search based on the current text in the <see cref="SearchBarText"/>
        /// object.
        /// </summary>
        private async Task PerformBaseSearchAsync()
        {
            await PerformSearchAsync(SearchBarText);
        }

        /// <summary>
        /// The text is cleared and Filter restored before the derived cancel runs, so the derived
        /// page sees the reset state.
        /// </summary>
        private async Task CancelBaseSearchAsync()
        {
            SearchBarText = string.Empty;
            IsCancelButtonVisible = false;
            await CancelSearchAsync();
        }

        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }

        public ICommand CancelSearch { get; }

        public ICommand Search { get; }

        public ICommand NavigateToFilterPage { get; }
    }
}
