/*
 * Drives a picker page that lists employees, activities, entry types or projects, lets the user
 * search them, and hands the chosen item back to the page that opened it. ReceiveData stores the
 * collections to choose from, and TransferredData stores the item type, the current selection and
 * the calling page. The Load command reads both to build a master list, marks the current item,
 * and shows it grouped by GroupName with any "Recent" group first. Search filters that master list
 * without changing it. Picking an item, or the "No Project" default, sends a tuple to the calling
 * view model and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
	public class TimeClockSelectableItemsPageViewModel : NavigatingViewModel, ITimeClockSelectableItemsPageViewModel
	{
		#region Member Variables

		/// <summary>
		/// Source of the recently selected item ids, read by key in SetRecentTimeClockItemsAsync.
		/// </summary>
		private readonly IPersistedDataWrapper _persistedDataHelper;
		/// <summary>
		/// Unfiltered master list for the current item type. Searches build filtered copies from
		/// it, so only SetLocalDataAsync and ClearModelData change its contents.
		/// </summary>
		private readonly List<SelectableItemDisplayModel> _selectableTimeClockList;

		/// <summary>
		/// Null until TransferredData receives the right type. Load does nothing while it is null,
		/// but the selection and search paths read it without checking.
		/// </summary>
		private TimeClockSelectableItemDataTransfer _dataTransfered;

		private string _defaultItemDescription;

		private bool _isDefaultItemSelected;

		private bool _isDefaultItemVisible;

		private string _pageTitle;

		private string _searchBarText;

		private bool _showCancelButton;

		private bool _showNoResultsScreen;

		/// <summary>
		/// Set only by ReceiveData and read by SetLocalDataAsync. ClearModelData leaves it in
		/// place, so it carries over to the next load.
		/// </summary>
		private TimeClockSelectablesDataTransfer _selectables;

		#endregion

		#region Constructors

		public TimeClockSelectableItemsPageViewModel(IPersistedDataWrapper persistedDataHelper, INavigationHelper navigationHelper) : base(null, null, null, navigationHelper)
		{
			_persistedDataHelper = persistedDataHelper;
			_selectableTimeClockList = new List<SelectableItemDisplayModel>();

			CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());
			SelectableTimeClockItems = new ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>>();
			IsDefaultItemVisible = false;
			Load = BaseCommand.FromTask(async () => await LoadSelectableItemsAsync());
			GroupedItemSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(async selectedItem => await TimeClockSelectableItemSelected(selectedItem));
			DefaultItemSelected = BaseCommand.FromTask(async () => await SetSelectedItemToDefault());
			SearchBarText = string.Empty;
			// The command parameter is cast directly to string, so it must be bound to a string or
			// null.
			SearchEntries = BaseCommand.FromTask(async searchString => await SearchSelectableItemsAsync((string)searchString));
			ShowCancelButton = false;
			LocalStorageDocuments = new List<string>()
			{
				TimeClockRepositoryConstants.TimeClockDataDocumentId
			};
		}

		#endregion

		#region Overrides

		public override object TransferredData
		{
			set
			{
				// Values of any other type are ignored, and the previous transfer data is kept.
				if (!(value is TimeClockSelectableItemDataTransfer convertedData))
					return;
				_dataTransfered = convertedData;
				TimeClockSelectableItemType selectableItemType = _dataTransfered.TimeClockSelectableItemType;
                // The title is the translation of the description that GetEnumDescription returns
                // for the item type.
                string description = (selectableItemType).GetEnumDescription(selectableItemType.ToString());
                PageTitle = GetTranslation(description);
            }
		}

		#endregion

		#region Properties

		public ICommand CancelSearch { get; }

		public string DefaultItemDescription
		{
			get => _defaultItemDescription;

			set
			{
				_defaultItemDescription = value;
				OnPropertyChanged(nameof(DefaultItemDescription));
			}
		}

		public ICommand DefaultItemSelected { get; }

		public ICommand GroupedItemSelected { get; }

		public bool IsDefaultItemSelected
		{
			get => _isDefaultItemSelected;

			set
			{
				_isDefaultItemSelected = value;
				OnPropertyChanged(nameof(IsDefaultItemSelected));
			}
		}

		public bool IsDefaultItemVisible
		{
			get => _isDefaultItemVisible;

			set
			{
				_isDefaultItemVisible = value;
				OnPropertyChanged(nameof(IsDefaultItemVisible));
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

		public string SearchBarText
		{
			get => _searchBarText;

			set
			{
				_searchBarText = value;
				OnPropertyChanged(nameof(SearchBarText));
			}
		}

		public ICommand SearchEntries { get; }

		public ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> SelectableTimeClockItems { get; set; }

		public bool ShowCancelButton
		{
			get => _showCancelButton;

			set
			{
				_showCancelButton = value;
				OnPropertyChanged(nameof(ShowCancelButton));
			}
		}

		public bool ShowNoResultsScreen
		{
			get => _showNoResultsScreen;

			set
			{
				_showNoResultsScreen = value;
				OnPropertyChanged(nameof(ShowNoResultsScreen));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Resets every field that a load or search sets, apart from _selectables.
		/// </summary>
		protected override Task ClearModelData()
		{
			_dataTransfered = null;
			_selectableTimeClockList.Clear();
			IsDefaultItemSelected = IsDefaultItemVisible = false;
			DefaultItemDescription = PageTitle = string.Empty;
			SelectableTimeClockItems.Clear();
			SearchBarText = string.Empty;
			ShowCancelButton = false;
			ShowNoResultsScreen = false;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Only clears the text and hides the button. It does not rebuild the displayed groups
		/// itself.
		/// </summary>
		private async Task CancelSearchAsync()
		{
			SearchBarText = string.Empty;
			ShowCancelButton = false;
			await Task.CompletedTask;
		}

		/// <summary>
		/// Resets the UI, rebuilds the master list, then displays it, in that order. Any exception
		/// goes to ErrorHappened. The finally block still clears IsBusy and sets LoadCompleted,
		/// even when nothing loaded or a step threw.
		/// </summary>
		private async Task LoadSelectableItemsAsync()
		{
			try
			{
				IsBusy = true;
				LoadCompleted = false;

				if (_dataTransfered != null)
				{
					await ResetUIAsync();
					await SetLocalDataAsync();
					await SetupScreenDisplay(_selectableTimeClockList);
				}
			}
			catch (Exception exc)
			{
				ErrorHappened(exc);
			}
			finally
			{
				IsBusy = false;
				LoadCompleted = true;
			}

			await Task.CompletedTask;
		}

		private async Task ResetUIAsync()
		{
			SelectableTimeClockItems.Clear();
			IsDefaultItemVisible = false;
			IsDefaultItemSelected = false;
			DefaultItemDescription = "";
			SearchBarText = string.Empty;
			ShowCancelButton = false;
			ShowNoResultsScreen = false;
			await Task.CompletedTask;
		}

		/// <summary>
		/// A blank search shows the full master list again, which for projects also brings back the
		/// "No Project" row. Any other text shows only the matches, grouped.
		/// </summary>
		private async Task SearchSelectableItemsAsync(string searchString)
		{
			if (_selectableTimeClockList == null || SelectableTimeClockItems == null)
				return;

			if (searchString.IsBlank())
			{
				ShowNoResultsScreen = false;
				await SetupScreenDisplay(_selectableTimeClockList);
				return;
			}

			// Matching is case-insensitive on Description. A recent row whose Description is null
			// never matches.
			List<SelectableItemDisplayModel> itemsToFilter = _selectableTimeClockList.Where(item => item.Description != null && item.Description.ToLowerInvariant().Contains(searchString.ToLowerInvariant()))?.ToList();

			// With no matches the groups are emptied and the no-results screen is shown instead of
			// an empty list.
			if (!itemsToFilter.Any())
			{
				SelectableTimeClockItems.Clear();
				IsDefaultItemVisible = false;
                ShowNoResultsScreen = true;
				return;
			}

			// SetupScreenDisplay makes the "No Project" row visible for projects, so the next line
			// hides it again while a filter is active.
			await SetupScreenDisplay(itemsToFilter);
			IsDefaultItemVisible = false;
            ShowNoResultsScreen = false;
			await Task.CompletedTask;
		}

		/// <summary>
		/// Employees are sorted by Description and get no "Recent" group. Activities, entry types
		/// and projects get their "Recent" rows added first, then the items in the order given.
		/// </summary>
		private async Task SetLocalDataAsync()
		{
			_selectableTimeClockList.Clear();

			switch (_dataTransfered.TimeClockSelectableItemType)
			{
				case TimeClockSelectableItemType.Employee:
					_selectableTimeClockList.AddRange(_selectables.AvailableEmployees.OrderBy(i => i.Description));
					break;

				case TimeClockSelectableItemType.Activity:
					List<SelectableItemDisplayModel> activities = _selectables.AvailableActivities;
					await SetRecentTimeClockItemsAsync("RecentSelectedActivities", activities);
					_selectableTimeClockList.AddRange(activities);
					break;

				case TimeClockSelectableItemType.EntryType:
					List<SelectableItemDisplayModel> availableEntryTypes = _selectables.AvailableEntryTypes;
					await SetRecentTimeClockItemsAsync("RecentSelectedEntryTypes", availableEntryTypes);
					_selectableTimeClockList.AddRange(availableEntryTypes);
					break;

				case TimeClockSelectableItemType.Project:
					List<SelectableItemDisplayModel> availableProjects = _selectables.AvailableProjects;
					await SetRecentTimeClockItemsAsync("RecentSelectedProjects", availableProjects);
					_selectableTimeClockList.AddRange(availableProjects);
					break;
			}

			// The item that was passed in decides which TypeId to mark. Without one, the first
			// entry is used, which can be a "Recent" row. For example, TypeId 7 marks the normal
			// row with TypeId 7 but never its "Recent" copy.
			int typeIdShowAsSelected = _dataTransfered.SelectedItem?.TypeId ?? _selectableTimeClockList.First().TypeId;
			foreach (SelectableItemDisplayModel selectable in _selectableTimeClockList)
				selectable.IsSelected = selectable.TypeId == typeIdShowAsSelected && selectable.GroupName != "Recent";

			await Task.CompletedTask;
		}

		/// <summary>
		/// Adds one "Recent" row to the master list for each stored id, passing an empty list as
		/// the default value. Each row copies its Description from the available item with the same
		/// TypeId. If no item matches, the Description stays null and search never finds that row.
		/// </summary>
		private async Task SetRecentTimeClockItemsAsync(string key, List<SelectableItemDisplayModel> timeClockHelperList)
		{
			List<RecentSelectedItemDisplayModel> listOfRecentSelectedItems = _persistedDataHelper.GetObject(key, new List<RecentSelectedItemDisplayModel>());

			foreach (RecentSelectedItemDisplayModel recentItem in listOfRecentSelectedItems)
			{
				var selectableItem = new SelectableItemDisplayModel { Description = timeClockHelperList.FirstOrDefault(item => item.TypeId == recentItem.SelectedItemId)?.Description, TypeId = recentItem.SelectedItemId, GroupName = "Recent", IsSelected = false };
				_selectableTimeClockList.Add(selectableItem);
			}

			await Task.CompletedTask;
		}

		/// <summary>
		/// Only projects have a default. It is sent as TypeId -1, described "No Project", to the
		/// same target that a normal selection would use. For any other type the method does
		/// nothing.
		/// </summary>
		private async Task SetSelectedItemToDefault()
		{
			switch (_dataTransfered.TimeClockSelectableItemType)
			{
				case TimeClockSelectableItemType.Project:
					var selectedItem = new SelectableItemDisplayModel { Description = "No Project", TypeId = -1 };

					if (_dataTransfered.IsFromAddEditEntryPage)
						NavigationHelper.SendDataToModel<ITimeClockSelectableItemsPageViewModel, IAddEditTimeEntryPageViewModel>(new Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel>(_dataTransfered.TimeClockSelectableItemType, selectedItem));
					else
						NavigationHelper.SendDataToModel<ITimeClockSelectableItemsPageViewModel, INewTimeClockViewModel>(new Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel>(_dataTransfered.TimeClockSelectableItemType, selectedItem));

					await NavigationHelper.PopAsync(Navigation);
					break;
			}
		}

		/// <summary>
		/// Groups the given list by GroupName and sorts the groups by key, then moves "Recent" to
		/// the front. For example, groups B, Recent, A sort to A, B, Recent and end up as Recent,
		/// A, B. ReplaceRange then swaps the whole collection in one step.
		/// </summary>
		private async Task SetupScreenDisplay(List<SelectableItemDisplayModel> selectableTimeClockItemsList)
		{
			if (_dataTransfered.TimeClockSelectableItemType == TimeClockSelectableItemType.Project)
			{
				IsDefaultItemVisible = true;
				// The default row counts as selected only when nothing in the given list is
				// marked. A filtered list that leaves out the marked item therefore selects the
				// default.
				IsDefaultItemSelected = !selectableTimeClockItemsList.Any(item => item.IsSelected);
				DefaultItemDescription = GetTranslation("No Project");
			}

			List<Grouping<string, SelectableItemDisplayModel>> groupedList = selectableTimeClockItemsList.GroupBy(x => x.GroupName)?.Select(x => new Grouping<string, SelectableItemDisplayModel>(x.Key, x))?.ToList();
			groupedList = groupedList?.OrderBy(i => i.Key)?.ToList();
			Grouping<string, SelectableItemDisplayModel> recentItems = groupedList?.FirstOrDefault(list => list.Key == "Recent");

			if (recentItems != null)
			{
				groupedList.Remove(recentItems);
				groupedList.Insert(0, recentItems);
			}

			SelectableTimeClockItems.ReplaceRange(groupedList);
			await Task.CompletedTask;
		}

		/// <summary>
		/// IsFromAddEditEntryPage decides which view model receives the result. The finally block
		/// pops the page even if sending the data throws.
		/// </summary>
		private async Task TimeClockSelectableItemSelected(SelectableItemDisplayModel selectedItem)
		{
			try
			{
				if (_dataTransfered.IsFromAddEditEntryPage)
					NavigationHelper.SendDataToModel<ITimeClockSelectableItemsPageViewModel, IAddEditTimeEntryPageViewModel>(new Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel>(_dataTransfered.TimeClockSelectableItemType, selectedItem));
				else
					NavigationHelper.SendDataToModel<ITimeClockSelectableItemsPageViewModel, INewTimeClockViewModel>(new Tuple<TimeClockSelectableItemType, SelectableItemDisplayModel>(_dataTransfered.TimeClockSelectableItemType, selectedItem));
			}
			finally
			{
				await NavigationHelper.PopAsync(Navigation);
			}
		}

		/// <summary>
		/// Stores the collections to choose from for the next load. Other types are ignored, and T
		/// is not used.
		/// </summary>
		public override void ReceiveData<T>(object dataToReceive)
		{
			if (!(dataToReceive is TimeClockSelectablesDataTransfer convertedData))
				return;

			_selectables = convertedData;
		}

		#endregion
	}
}
