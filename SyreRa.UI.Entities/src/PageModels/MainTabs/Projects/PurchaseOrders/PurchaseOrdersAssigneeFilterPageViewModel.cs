/*
 * Lets the user pick a company-type assignee, either as a filter for the purchase order list or as
 * the recipient on the add/edit purchase order page. The TransferredData setter records which page
 * opened this one and the current assignee id, and it picks the title from that. Loading fetches
 * the assignable users and keeps only company users, sorted by display name. It then applies the
 * current search text, builds the selectable rows with the current assignee marked, and builds an
 * "Anyone" row only in filter mode. Picking a row sends it back to the page that opened this one
 * and pops. TransferredData must be set before Load, because loading reads the origin flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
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
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
	public class PurchaseOrdersAssigneeFilterPageViewModel : SyreRaSearchViewModel, IPurchaseOrdersAssigneeFilterPageViewModel
	{
		private readonly IContractorListServiceRepository _contractorListServiceRepository;
		/// <summary>
		/// Holds the users that match the search text. When the search is blank, this is the same
		/// list instance as _allAssignableUsers.
		/// </summary>
		private List<AssignableUser> _searchedResults;
		private List<AssignableUser> _allAssignableUsers;
		private SelectableUserDisplayModel _assignedToAnyoneDisplayModel;
		/// <summary>
		/// Holds the id of the chosen assignee, which is matched against AssigneeOId when rows are
		/// built. ResetUIAsync sets it back to -1.
		/// </summary>
		private int _selectedAssigneeId;
		private DataTransfer.MainTabs.Projects.PurchaseOrders.PurchaseOrdersFilterDataTransfer _selectedAssigneeDataTransfer;
		private string _pageTitle;

		public PurchaseOrdersAssigneeFilterPageViewModel(
			IContractorListServiceRepository contractorListServiceRepository,
			IAnalyticsService analyticsService,
			IMessageDialogService dialogService,
			IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper)
			: base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			_contractorListServiceRepository = contractorListServiceRepository;
			// Retry passes 1 as the refresh seconds instead of the shared constant. It also calls
			// the internal loader directly, so it never sets IsBusy or LoadCompleted.
			Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds), null);
			Retry = BaseCommand.FromTask(async () => await LoadDataInternalAsync(1), null);

			AssignableUsersDisplayList = new ObservableRangeCollection<SelectableUserDisplayModel>();

			PopoutToPurchaseOrdersFilterPage = BaseCommand.FromTask<SelectableUserDisplayModel>(async x => await PopoutToPurchaseOrdersFilterPageAsync(x), null);
			_allAssignableUsers = new List<AssignableUser>();
			_searchedResults = new List<AssignableUser>();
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

		public override object TransferredData
		{
			set
			{
				if (!(value is DataTransfer.MainTabs.Projects.PurchaseOrders.PurchaseOrdersFilterDataTransfer dataTransfer))
				{
					return;
				}

				_selectedAssigneeDataTransfer = dataTransfer;
				// Rows whose AssigneeOId equals this TypeId are shown as selected.
				_selectedAssigneeId = dataTransfer.Assignee.TypeId;
				// The translation key depends on the origin page: the add/edit flow gets
				// "IssuePurchaseOrderTo" and the filter flow gets "IssuedTo".
				PageTitle = GetTranslation(_selectedAssigneeDataTransfer.IsFromAddEditPurchaseOrderPage ? "IssuePurchaseOrderTo" : "IssuedTo", false, false);
			}
		}

		public SelectableUserDisplayModel AssignedToAnyoneFilterRow
		{
			get => _assignedToAnyoneDisplayModel;
			set
			{
				_assignedToAnyoneDisplayModel = value;
				OnPropertyChanged(nameof(AssignedToAnyoneFilterRow));
			}
		}

		public ObservableRangeCollection<SelectableUserDisplayModel> AssignableUsersDisplayList { get; set; }

		public ICommand PopoutToPurchaseOrdersFilterPage { get; }

		bool INavigatingViewModel.IsBusy
		{
			get => base.IsBusy;
			set => base.IsBusy = value;
		}

		private async Task LoadDataAsync(int secondsToRefresh)
		{
			LoadCompleted = false;
			IsBusy = true;

			await LoadDataInternalAsync(secondsToRefresh);

			LoadCompleted = true;
			IsBusy = false;
		}

		private async Task LoadDataInternalAsync(int secondsToRefresh)
		{
			try
			{
				_allAssignableUsers =
					await _contractorListServiceRepository.GetAssignableUsersList(secondsToRefresh, _selectedAssigneeDataTransfer.IsFromAddEditPurchaseOrderPage);

				// Where keeps the source order, so later search results stay sorted by display
				// name.
				_allAssignableUsers = _allAssignableUsers.Where(user => user.BelroVikUserType == UserType.Company).OrderBy(x => x.DisplayName).ToList();

				// Applies any search text typed before the load finished, so the new list is
				// filtered the same way.
				await PerformSearchAsync(SearchBarText);
				await SetupAssigneesForDisplay();
				BuildAssignedToAnyoneFilter();

				// These lines run only on success: they hide the filter button and the error
				// screen and record the refresh time in UTC.
				IsFilterButtonVisible = false;
				ShowErrorScreen = false;
				LastRefreshTime = System.DateTime.UtcNow;
			}
			catch (System.Exception e)
			{
				// The exception is caught here, so LoadDataAsync still goes on to clear IsBusy and
				// set LoadCompleted after a failed load.
				ErrorHappened(e);
			}

			await Task.CompletedTask;
		}

		protected override async Task PerformSearchAsync(string searchBarText)
		{
			await FilterAssigneesBySearchStringAsync(searchBarText);
			await SetupAssigneesForDisplay();
			await Task.CompletedTask;
		}

		protected override async Task CancelSearchAsync()
		{
			// Cancelling a search brings back the full list by filtering with empty text.
			await FilterAssigneesBySearchStringAsync(string.Empty);
			await SetupAssigneesForDisplay();
			await Task.CompletedTask;
		}

		protected override async Task NavigateToFilterPageAsync()
		{
			// This page has no filter page of its own, so this override does nothing.
			await Task.CompletedTask;
		}

		private async Task FilterAssigneesBySearchStringAsync(string searchText)
		{
			// A blank query shows every company user without filtering.
			if (searchText.IsBlank())
			{
				_searchedResults = _allAssignableUsers;
				return;
			}

			// The match ignores case and checks three fields. For example, "smi" matches a
			// LastName of "Smith" or a DisplayName of "J. Smith". A user is kept when any one of
			// the three fields matches.
			searchText = searchText.ToLowerInvariant();
			_searchedResults = _allAssignableUsers.Where(assignee =>
				assignee.FirstName.ToLowerInvariant().Contains(searchText)
				|| assignee.LastName.ToLowerInvariant().Contains(searchText)
				|| assignee.DisplayName.ToLowerInvariant().Contains(searchText)).ToList();

			await Task.CompletedTask;
		}

		private async Task SetupAssigneesForDisplay()
		{
			// Each row is marked selected only when its AssigneeOId equals _selectedAssigneeId.
			// The empty string is passed on as it is.
			AssignableUsersDisplayList.ReplaceRange(_searchedResults.Select(x => x.GetSelectableUserDisplayModel(x.AssigneeOId == _selectedAssigneeId, "")));

			await Task.CompletedTask;
		}

		private void BuildAssignedToAnyoneFilter()
		{
			// In add/edit mode, an empty row takes the place of the Anyone option.
			if (_selectedAssigneeDataTransfer.IsFromAddEditPurchaseOrderPage)
			{
				AssignedToAnyoneFilterRow = new SelectableUserDisplayModel();
				return;
			}

			AssignedToAnyoneFilterRow = new SelectableUserDisplayModel
			{
				Description = GetTranslation("Anyone", false, false),
				IsSelected =
					_selectedAssigneeId == -1, //-1 is default assigned for Anyone
				AssigneeId = -1
			};
		}

		private async Task PopoutToPurchaseOrdersFilterPageAsync(SelectableUserDisplayModel selectedAssignee)
		{
			// The choice is stored first. The row then goes to either the add/edit page or the
			// filter page, depending on the origin flag set in TransferredData.
			_selectedAssigneeId = selectedAssignee.TypeId;

			if (_selectedAssigneeDataTransfer.IsFromAddEditPurchaseOrderPage)
			{
				NavigationHelper.SendDataToModel<IPurchaseOrdersAssigneeFilterPageViewModel, IAddEditPurchaseOrderPageViewModel>(selectedAssignee);
			}
			else
			{
				NavigationHelper.SendDataToModel<IPurchaseOrdersAssigneeFilterPageViewModel, IPurchaseOrdersFilterPageViewModel>(selectedAssignee);
			}

			await NavigationHelper.PopAsync(Navigation, false);
		}

		protected override Task ClearModelData()
		{
			return ResetUIAsync();
		}

		private async Task ResetUIAsync()
		{
			AssignableUsersDisplayList.Clear();
			// Setting -1 puts the selection back to Anyone for the next use of this page.
			_selectedAssigneeId = -1;
			await Task.CompletedTask;
		}
	}
}
