/*
 * Lets the user pick assignees for a schedule task from a searchable list of assignable users,
 * grouped for display. Load and Retry fetch the full user list from the contractor repository and
 * then reapply the current search text. The filtered result is sorted by display name and turned
 * into grouped rows, and a row is marked selected when its id is in the selected-assignees list.
 * That selected list comes in through TransferredData, changes with each tap, and is sent to the
 * add/edit task page model before this page pops. A search must run before rows are built or taps
 * handled, because both read the searched list without a null check.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
    public class EditScheduleTaskAssigneesPageViewModel : SyreRaSearchViewModel, IEditScheduleTaskAssigneesPageViewModel
    {
        private readonly IContractorListServiceRepository _contractorListServiceRepository;

        private List<AssignableUser> _allAssignees;
        /// <summary>
        /// Holds the filtered subset that rows and taps read. A blank search first points it at
        /// _allAssignees itself, and building the display then replaces it with a sorted copy.
        /// </summary>
        private List<AssignableUser> _searchedAssigneesList;
        /// <summary>
        /// TransferredData can replace this with the list passed in, so each tap then adds to or
        /// removes from that same list instance.
        /// </summary>
        private List<SelectableUserDisplayModel> _selectedAssignees;
        private string _doneToolBarItemText;
        private bool _isDoneToolBarItemVisible;

        public EditScheduleTaskAssigneesPageViewModel(IContractorListServiceRepository contractorListService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            AssignableUserList = new ObservableRangeCollection<Grouping<string, SelectableUserDisplayModel>>();
            _contractorListServiceRepository = contractorListService;
            _allAssignees = new List<AssignableUser>();
            _selectedAssignees = new List<SelectableUserDisplayModel>();

            AssigneeSelected = BaseCommand.FromTask<SelectableUserDisplayModel>(async selectedAssignee => await AssigneeSelectedAsync(selectedAssignee));
            // Load and Retry differ only in the seconds value they pass through to the repository
            // call.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            PopoutToEditSchedule = BaseCommand.FromTask(async () => await PopoutToEditScheduleAsync());
        }

        protected override Task ClearModelData()
        {
            AssignableUserList.Clear();
            _allAssignees.Clear();
            // _searchedAssigneesList is only set by a search, so it is still null if the model is
            // cleared before any load or search has run.
            _searchedAssigneesList?.Clear();

            SearchBarText = string.Empty;
            _selectedAssignees.Clear();

            return Task.CompletedTask;
        }

        public string DoneToolBarItemText
        {
            get => _doneToolBarItemText;
            set
            {
                _doneToolBarItemText = value;
                OnPropertyChanged();
            }
        }
        public bool IsDoneToolBarItemVisible
        {
            get => _isDoneToolBarItemVisible;
            set
            {
                _isDoneToolBarItemVisible = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<Grouping<string, SelectableUserDisplayModel>> AssignableUserList { get; set; }
        public ICommand AssigneeSelected { get; }
        public ICommand PopoutToEditSchedule { get; }

        public override object TransferredData
        {
            set
            {
                // A value of any other type is ignored, so the earlier selection stays.
                if (value is List<SelectableUserDisplayModel> selectedAssigneesList)
                {
                    _selectedAssignees = selectedAssigneesList;
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation that maps INavigatingViewModel.IsBusy onto the base
        /// property.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }

        private async Task LoadDataAsync(int numberOfSeconds)
        {
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync(numberOfSeconds);

            // LoadDataInternalAsync sets the visibility flag to true on success and false after an
            // error, so the Done label is blank when a load fails.
            DoneToolBarItemText = IsDoneToolBarItemVisible
                ? GetTranslation("Done")
                : string.Empty;
            IsBusy = false;

            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(int numberOfSeconds)
        {
            try
            {
                // Replacing the full list drops the earlier filter, so the current search text is
                // applied again straight after.
                _allAssignees = await _contractorListServiceRepository.GetAssignableUsersList(numberOfSeconds);

                await PerformSearchAsync(SearchBarText);
                await SetupAssigneesForDisplay();

                ShowErrorScreen = false;
                IsDoneToolBarItemVisible = true;

                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                IsDoneToolBarItemVisible = false;
                ErrorHappened(ex);
            }
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            await FilterAssigneesBySearchStringAsync(searchBarText);
            await SetupAssigneesForDisplay();
        }

        protected override async Task CancelSearchAsync()
        {
            await FilterAssigneesBySearchStringAsync(string.Empty);
            await SetupAssigneesForDisplay();

            await Task.CompletedTask;
        }

        private async Task FilterAssigneesBySearchStringAsync(string searchText)
        {
            // Blank text shows everyone by sharing the full list rather than copying it.
            if (searchText.IsBlank())
            {
                _searchedAssigneesList = _allAssignees;
                return;
            }

            searchText = searchText.ToLowerInvariant();
            // Matches case-insensitively on a substring of the first, last or display name. For
            // example, "ann" matches the last name "Hanna", because "hanna" contains "ann".
            _searchedAssigneesList = _allAssignees.Where(
                assignee => (assignee.FirstName.ToLowerInvariant().Contains(searchText) || assignee.LastName.ToLowerInvariant().Contains(searchText))
                || (assignee.DisplayName.ToLowerInvariant().Contains(searchText))).ToList();

            await Task.CompletedTask;
        }

        protected override async Task NavigateToFilterPageAsync()
        {
            await Task.CompletedTask;
        }

        private async Task PopoutToEditScheduleAsync()
        {
            // The selected list is handed to the add/edit task page model before the pop.
            NavigationHelper.SendDataToModel<IEditScheduleTaskAssigneesPageViewModel, IAddEditScheduleTaskPageViewModel>(_selectedAssignees, ParentPage);
            await NavigationHelper.PopAsync(Navigation);

            await Task.CompletedTask;
        }

        private async Task SetupAssigneesForDisplay()
        {
            // An empty result clears the grouped rows and skips sorting and grouping.
            IsNoResultsScreenVisible = !_searchedAssigneesList.Any();
            if (IsNoResultsScreenVisible)
            {
                AssignableUserList.Clear();
                return;
            }

            // Sorting here keeps display-name order within each group, because GroupBy keeps
            // source order. BuildAssigneeDisplayList, which also runs after each tap, relies on
            // that order.
            _searchedAssigneesList = _searchedAssigneesList
                .OrderBy(assignee => assignee.DisplayName)
                .ToList();

            BuildAssigneeDisplayList();
            await Task.CompletedTask;
        }

        private async Task AssigneeSelectedAsync(SelectableUserDisplayModel selectedAssigneeDisplayModel)
        {
            // The tapped row's flag flips first, and its new value decides whether the user is
            // added to the selection or removed from it.
            selectedAssigneeDisplayModel.IsSelected = !selectedAssigneeDisplayModel.IsSelected;

            // The lookup uses the searched list because every shown row was built from it.
            AssignableUser selectedAssignee = _searchedAssigneesList.FirstOrDefault(user => user.AssigneeOId == selectedAssigneeDisplayModel.AssigneeId);
            if (selectedAssigneeDisplayModel.IsSelected)
            {
                _selectedAssignees.Add(selectedAssignee.GetSelectableUserDisplayModel(isSelected: true));
            }
            else
            {
                // RemoveAll drops every entry with this id, including any duplicates.
                _selectedAssignees.RemoveAll(x => x.AssigneeId == selectedAssigneeDisplayModel.AssigneeId);
            }

            // Every row is rebuilt from _selectedAssignees, so the selection shown comes from that
            // list and not from the flipped display model.
            BuildAssigneeDisplayList();

            await Task.CompletedTask;
        }

        private void BuildAssigneeDisplayList()
        {
            var assigneeItems = _searchedAssigneesList.Select(GetAssigneeItemForDisplay).ToList();
            // Groups rows by GroupName, orders the group keys in descending order, and swaps in
            // the whole collection at once.
            AssignableUserList.ReplaceRange(assigneeItems.GroupBy(p => p.GroupName).OrderByDescending(x => x.Key).Select(i => new Grouping<string, SelectableUserDisplayModel>(i.Key, i)));
        }

        private SelectableUserDisplayModel GetAssigneeItemForDisplay(AssignableUser assignee)
        {
            // A selected entry also carries the confirmation state: IsConfirmed is written onto
            // the AssignableUser before its row is made. A Confirmed entry gives true and any
            // other type gives false, while unselected users keep their previous value.
            var selectAssigneeItem = _selectedAssignees.FirstOrDefault(user => user.AssigneeId == assignee.AssigneeOId);
            if (selectAssigneeItem != null)
            {
                assignee.IsConfirmed = selectAssigneeItem.ConfirmationType == ScheduleTaskAssigneeConfirmationType.Confirmed;
                return assignee.GetSelectableUserDisplayModel(isSelected: true);
            }

            return assignee.GetSelectableUserDisplayModel(isSelected: false);
        }
    }
}
