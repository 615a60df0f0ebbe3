/*
 * A view model that lets the user search and tick media labels handed to it by an earlier page,
 * then sends the ticked set back to the media uploader page. The full label list arrives through
 * TransferredData. Each search filters it, ignoring case, into a results list, which is sorted,
 * grouped by group name and pushed into the bindable grouped collection. Tapping a label flips its
 * flag and rebuilds the selected list from the full set. TransferredData must therefore be set
 * before Load runs, or nothing shows.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Constants;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared
{
    public class MediaLabelsPageViewModel : SyreRaSearchViewModel, IMediaLabelsPageViewModel
    {
        /// <summary>
        /// The complete label set, replaced wholesale by TransferredData; when the search is blank
        /// the results field points at this same instance.
        /// </summary>
        private List<SelectableItemDisplayModel> _allMediaLabels;
        private List<SelectableItemDisplayModel> _searchedMediaLabelResults;
        private List<SelectableItemDisplayModel> _selectedLabels;

        public MediaLabelsPageViewModel(IAnalyticsService analyticsService,
                                             IMessageDialogService dialogService,
                                             IUserDataHelper userDataHelper,
                                             INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            MediaLabelDisplayList = new ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>>();

            _selectedLabels = new List<SelectableItemDisplayModel>();
            _searchedMediaLabelResults = new List<SelectableItemDisplayModel>();
            _allMediaLabels = new List<SelectableItemDisplayModel>();
            
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            LabelSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(async x => await LabelSelectedAsync(x));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            PopToMediaUploader = BaseCommand.FromTask(async () => await PopToMediaUploaderAsync());
        }

        public ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> MediaLabelDisplayList { get; set; }

        public override object TransferredData
        {
            set
            {
                // Any other value, including null, is ignored and the current list is kept.
                if (!(value is List<SelectableItemDisplayModel> data)) return;

                // The list is kept by reference, so IsSelected and GroupName changes made here
                // land on the sender's items too.
                _allMediaLabels = data;
            }
        }

        public ICommand LabelSelected { get; }

        public ICommand PopToMediaUploader { get; }

        /// <summary>
        /// Because the inner call catches every exception, LoadCompleted and IsBusy are restored
        /// even when loading fails.
        /// </summary>
        private async Task LoadDataAsync()
        {
            LoadCompleted = false;
            IsBusy = true;
            await LoadDataInternalAsync();
            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task LoadDataInternalAsync()
        {
            try
            {
                // The current SearchBarText is reused, so a reload or retry keeps the active
                // filter; the next line repeats the display build this search already did.
                await PerformSearchAsync(SearchBarText);
                await SetupMediaLabelsForDisplay();
                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            await FilterMediaLabelsBySearchStringAsync(searchBarText);
            await SetupMediaLabelsForDisplay();
        }

        protected override async Task CancelSearchAsync()
        {
            await FilterMediaLabelsBySearchStringAsync(string.Empty);
            await SetupMediaLabelsForDisplay();
        }

        private async Task FilterMediaLabelsBySearchStringAsync(string searchText)
        {
            // A blank search shares the full list instance rather than copying it, so clearing
            // either list empties both.
            if (searchText.IsBlank())
            {
                _searchedMediaLabelResults = _allMediaLabels;
                return;
            }

            searchText = searchText.ToLowerInvariant();
            // For example, a search for "OUT" becomes "out" and matches the descriptions "Outdoor"
            // and "Layout".
            _searchedMediaLabelResults = _allMediaLabels.Where(po => po.Description.ToLowerInvariant().Contains(searchText)).ToList();
            await Task.CompletedTask;
        }

        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        /// <summary>
        /// Clears every list and the search text, so a later load shows nothing until new data is
        /// transferred.
        /// </summary>
        private async Task ResetUIAsync()
        {
            MediaLabelDisplayList.Clear();
            _allMediaLabels.Clear();
            _searchedMediaLabelResults.Clear();
            SearchBarText = string.Empty;
            _selectedLabels.Clear();
            await Task.CompletedTask;
        }

        private async Task SetupMediaLabelsForDisplay()
        {
            // With no results, the grouped collection is emptied and the empty screen is shown
            // instead of building groups.
            IsNoResultsScreenVisible = !_searchedMediaLabelResults.Any();
            if (IsNoResultsScreenVisible)
            {
                MediaLabelDisplayList.Clear();
                return;
            }

            BuildLabelDisplayList();
            await Task.CompletedTask;
        }

        private void BuildLabelDisplayList()
        {
            // The selection is rebuilt from the full label set, so labels ticked earlier but
            // filtered out by this search stay in what gets sent back.
            _selectedLabels = _allMediaLabels.Where(c => c.IsSelected).ToList();

            // Items are sorted by description and groups by key, descending. Selected labels get
            // the group "Labels" and deselected ones an empty name. Because "" sorts before any
            // text, the "Labels" group is listed first.
            MediaLabelDisplayList.ReplaceRange(_searchedMediaLabelResults.OrderBy(c => c.Description)
                                           .GroupBy(p => p.GroupName)
                                           .OrderByDescending(x => x.Key)
                                           .Select(i => new Grouping<string, SelectableItemDisplayModel>(i.Key, i)));
        }

        private async Task LabelSelectedAsync(SelectableItemDisplayModel label)
        {
            // The tapped item flips first. Its entry in the search results, matched by TypeId, is
            // then updated to match.
            label.IsSelected = !label.IsSelected;

            var selectedLabel = _searchedMediaLabelResults.FirstOrDefault(x => x.TypeId == label.TypeId);
            if (label.IsSelected)
            {
                if (selectedLabel != null)
                {
                    selectedLabel.IsSelected = true;
                    selectedLabel.GroupName = "Labels";
                    // This addition is superseded by the rebuild from the full set that
                    // BuildLabelDisplayList performs below.
                    _selectedLabels.Add(selectedLabel);
                }
            }
            else
            {
                // Deselecting removes every selected entry with that TypeId and clears its group
                // name, so it falls back out of the "Labels" group.
                _selectedLabels.RemoveAll(x => x.TypeId == label.TypeId);

                if (_searchedMediaLabelResults.Any())
                {
                    _searchedMediaLabelResults.FirstOrDefault(c => c.TypeId == label.TypeId).IsSelected = false;
                    _searchedMediaLabelResults.FirstOrDefault(c => c.TypeId == label.TypeId).GroupName = string.Empty;
                }
            }

            BuildLabelDisplayList();
            await Task.CompletedTask;
        }

        /// <summary>
        /// No filter page exists for labels, so this override completes without navigating.
        /// </summary>
        protected override async Task NavigateToFilterPageAsync()
        {
            await Task.CompletedTask;
        }

        private async Task PopToMediaUploaderAsync()
        {
            // The selection is sent to the uploader view model before the page is popped.
            NavigationHelper.SendDataToModel<IMediaLabelsPageViewModel, IMediaUploaderPageViewModel>(_selectedLabels);
            await NavigationHelper.PopAsync(Navigation, false);
        }
    }
}
