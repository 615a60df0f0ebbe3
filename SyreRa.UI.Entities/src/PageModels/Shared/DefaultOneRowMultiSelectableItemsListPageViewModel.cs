/*
 * A view model for a page that shows a grouped list of items the user can toggle on and off, with
 * optional search. The transfer object set through TransferredData supplies all data behavior. Its
 * ServiceCallMethod fetches the raw list and SearchMethod filters it. DisplayModelConversionMethod
 * and CustomGroupingMethod turn the result into grouped rows, and GetUpdatedSelectedItemsMethod
 * receives the final selection. Loading, searching and cancelling all run the same
 * filter-then-build path over the fetched list. TransferredData must be set before Load runs, or
 * the load fails into the error path.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.Shared
{
	public class DefaultOneRowMultiSelectableItemsListPageViewModel : SyreRaSearchViewModel,
																	  IDefaultOneRowMultiSelectableItemsListPageViewModel,
																	  ISyreRaSearchViewModel,
																	  Interfaces.INavigatingViewModel
	{
		#region private members

		DefaultOneRowMultiSelectableItemsListPageDataTransfer _dataTransfer;

		/// <summary>
		/// The fetched result is held untyped. The searched list is either the same reference or
		/// whatever SearchMethod returns for it.
		/// </summary>
		object _originalList;
		object _searchedList;

		/// <summary>
		/// After TransferredData runs, this is the same list instance as the transfer object's
		/// SelectedItems, so each toggle changes that list directly.
		/// </summary>
		List<int> _selectedItems;

		bool _isSearchEnabled;
		string _pageTitle;

		#endregion

		public DefaultOneRowMultiSelectableItemsListPageViewModel(IAnalyticsService analyticsService,
																  IMessageDialogService dialogService,
																  IUserDataHelper userDataHelper,
																  INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			// Load uses the shared refresh window, while Retry passes one second in its place.
			Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
			Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));

			DisplayList = new ObservableRangeCollection<IGrouping<string, SelectableItemDisplayModel>>();
			HandleListItemSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(async (u) => await HandleListItemSelectedAsync(u));
			HandleDoneToolbarSelected = BaseCommand.FromTask(async () => await HandleDoneToolbarSelectedAsync());

			_selectedItems = new List<int>();
		}

		public ObservableRangeCollection<IGrouping<string, SelectableItemDisplayModel>> DisplayList { get; set; }

		public string PageTitle
		{
			get => _pageTitle;
			set
			{
				_pageTitle = value;
				OnPropertyChanged(nameof(PageTitle));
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
		public ICommand HandleDoneToolbarSelected { get; }

		public override object TransferredData
		{
			set
			{
				// A value of any other type is ignored, and the previous state stays as it was.
				if (!(value is DefaultOneRowMultiSelectableItemsListPageDataTransfer dataTransfer))
					return;

				_dataTransfer = dataTransfer;
				// Clearing the search text means a reused page starts unfiltered.
				SearchBarText = string.Empty;
				_selectedItems = _dataTransfer.SelectedItems;
				IsSearchEnabled = _dataTransfer.IsSearchEnabled;
				PageTitle = _dataTransfer.PageTitle;
			}
		}

		#region Private Methods

		async Task LoadDataAsync(int secondsToRefresh)
		{
			LoadCompleted = false;
			IsBusy = true;

			await LoadDataInternalAsync(secondsToRefresh);

			LoadCompleted = true;
			IsBusy = false;

			await Task.CompletedTask;
		}
		async Task LoadDataInternalAsync(int secondsToRefresh)
		{
			try
			{
				_originalList = await _dataTransfer.ServiceCallMethod(secondsToRefresh);

				// A successful reload always shows the full list, whatever text the search bar
				// still holds.
				FilterResponseListBySearchStringAsync(string.Empty);
				BuildDisplayList();

				ShowErrorScreen = false;
			}
			catch (Exception e)
			{
				// Rows are cleared on failure so that earlier data is not left behind the error
				// screen.
				DisplayList.Clear();
				ErrorHappened(e);
				SearchBarText = string.Empty;
			}
		}

		protected override Task ClearModelData()
		{
			DisplayList.Clear();
			SearchBarText = string.Empty;
			PageTitle = string.Empty;

			return Task.CompletedTask;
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

		void FilterResponseListBySearchStringAsync(string searchText)
		{
			// Blank text skips SearchMethod entirely and shares the original list reference.
			if (searchText.IsBlank())
			{
				_searchedList = _originalList;
			}
			else _searchedList = _dataTransfer.SearchMethod(_originalList, searchText);
		}

		void BuildDisplayList()
		{
			// The early exit only happens for an empty IEnumerable<object>, and DisplayList is not
			// touched in that case. Any other value, including null, goes on to conversion.
			if (_searchedList is IEnumerable<object> list && list.IsEmpty())
			{
				IsNoResultsScreenVisible = true;
				return;
			}

			IsNoResultsScreenVisible = false;

			var selectableItems = _dataTransfer
				.DisplayModelConversionMethod(_searchedList, _selectedItems);

			var groupedList = _dataTransfer.CustomGroupingMethod(selectableItems);

			DisplayList.ReplaceRange(groupedList);
		}

		async Task HandleListItemSelectedAsync(SelectableItemDisplayModel displayItem)
		{
			// The display flag and the id list are flipped separately. For example, a tap on
			// TypeId 7 adds it, and a second tap removes it.
			displayItem.IsSelected = !displayItem.IsSelected;

			if (_selectedItems.Contains(displayItem.TypeId))
				_selectedItems.Remove(displayItem.TypeId);
			else _selectedItems.Add(displayItem.TypeId);

			await Task.CompletedTask;
		}

		async Task HandleDoneToolbarSelectedAsync()
		{
			IsBusy = true;

			// The callback receives the selection together with the full unfiltered list, not the
			// searched one.
			_dataTransfer.GetUpdatedSelectedItemsMethod(_selectedItems, _originalList);

			IsBusy = false;
			await NavigationHelper.PopAsync(Navigation, false);
		}

		#endregion

		#region Explicit Interface Implementation

		/// <summary>
		/// The explicit interface property forwards to the base IsBusy.
		/// </summary>
		bool Interfaces.INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

		#endregion
	}
}
