/*
 * Lets the user pick partners from a list handed over through TransferredData, narrow it with a
 * case-insensitive name search, and push every selection change back to the view models that
 * opened this page. TransferredData must be set before Load or Retry runs, because loading reads
 * its AllPartners and SelectedPartners lists. Loading rebuilds _allPartners as unselected items,
 * marks the ones already in SelectedPartners, filters them into _filteredPartners and copies that
 * subset into the bound Partners collection. Toggling an item edits the transferred
 * SelectedPartners list in place and sends that same object on to other view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility
{
	public class SelectPartnersPageViewModel : NavigatingViewModel, ISelectPartnersPageViewModel
	{
		#region Fields

		private string _searchBarText;

		private bool _isCancelButtonVisible;

		private bool _isNoResultsScreenVisible;

		/// <summary>
		/// Every partner wrapped as a selectable item. Each search filters from this list.
		/// </summary>
		private List<SelectableTypeDisplayModel<UserInfo>> _allPartners;

		/// <summary>
		/// The subset matching the current search text. It is replaced by a new list on every
		/// filter run and then copied into Partners.
		/// </summary>
		private List<SelectableTypeDisplayModel<UserInfo>> _filteredPartners;

		private SelectPartnerPageDataTransfer _transferredData;

		#endregion


		#region Constructor

		public SelectPartnersPageViewModel(IAnalyticsService analyticsService, IMessageDialogService messageDialogService,
			IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, messageDialogService, userDataHelper, navigationHelper)
		{
			_allPartners = new List<SelectableTypeDisplayModel<UserInfo>>();
			_filteredPartners = new List<SelectableTypeDisplayModel<UserInfo>>();
			// Load sets LoadCompleted around the load, while Retry only toggles IsBusy.
			Load = BaseCommand.FromTask(async () => await LoadDataAsync());
			Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
			SearchBarText = string.Empty;
			// The command parameter is cast to string, so a parameter of another type throws an
			// InvalidCastException.
			SearchItems = BaseCommand.FromTask(async s => await SearchProjectsAsync((string)s));
			CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());
			Partners = new ObservableRangeCollection<SelectableTypeDisplayModel<UserInfo>>();
			TogglePartnerSelection = BaseCommand.FromTask<SelectableTypeDisplayModel<UserInfo>>(async p => await TogglePartnerSelectionAsync(p));
		}

		#endregion

		#region MyRegion

		public override object TransferredData
		{
			set
			{
				// A value of any other type is ignored, and the previous transfer object stays in
				// place.
				if (!(value is SelectPartnerPageDataTransfer dataTransfer)) return;

				_transferredData = dataTransfer;
			}
		}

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

		public ICommand CancelSearch { get; }

		public ICommand SearchItems { get; }

		public ICommand TogglePartnerSelection { get; }

		public ObservableRangeCollection<SelectableTypeDisplayModel<UserInfo>> Partners { get; set; }

		#endregion

		#region Overrides

		protected override Task ClearModelData()
		{
			return ResetUIAsync();
		}

		#endregion

		#region Data load methods

		private async Task LoadDataAsync()
		{
			IsBusy = true;
			LoadCompleted = false;

			await LoadDataInternalAsync();

			LoadCompleted = true;
			IsBusy = false;
		}

		private async Task RetryLoadDataAsync()
		{
			IsBusy = true;
			await LoadDataInternalAsync();
			IsBusy = false;
		}

		private async Task LoadDataInternalAsync()
		{
			try
			{
				// Clears earlier results first, so a retry does not append a second copy of each
				// partner.
				await ResetUIAsync();

				foreach (var partner in _transferredData.AllPartners)
				{
					// Every item starts unselected. The next loop restores selection by matching
					// UserOId, and it skips a selected partner whose UserOId is not in
					// AllPartners.
					var listItem = new SelectableTypeDisplayModel<UserInfo>(partner, false);
					_allPartners.Add(listItem);
				}

				foreach (var partner in _transferredData.SelectedPartners)
				{
					var itemToBeUpdated = _allPartners.FirstOrDefault(i => i.Type.UserOId == partner.UserOId);
					if (itemToBeUpdated != null)
					{
						itemToBeUpdated.IsSelected = true;
					}
				}

				// With no partners at all, the page shows the no-results screen rather than the
				// error screen.
				if (!_allPartners.Any())
				{
					await ResetUIAsync();

					IsNoResultsScreenVisible = true;
					ShowErrorScreen = false;
					return;
				}

				IsNoResultsScreenVisible = false;

				// ResetUIAsync has just emptied SearchBarText, so this filter lets every partner
				// through.
				await FilterItemsAsync(SearchBarText);
				await SetupPartnersForDisplayAsync();

				LastRefreshTime = DateTime.UtcNow;
				ShowErrorScreen = false;
			}
			catch (Exception ex)
			{
				ErrorHappened(ex);
			}
		}

		#endregion

		#region search methods

		private async Task FilterItemsAsync(string searchText)
		{
			_filteredPartners = new List<SelectableTypeDisplayModel<UserInfo>>();

			// When the text is blank according to IsBlank, the filter keeps every partner.
			if (searchText.IsBlank())
			{
				_filteredPartners.AddRange(_allPartners);
				return;
			}

			// Matching is a lowercase substring test on FullName. For example, the search "AN"
			// matches "Anna", because "anna" contains "an".
			var filtered = _allPartners.Where(i =>
					i.Type.FullName.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
			
			_filteredPartners.AddRange(filtered);
			await Task.CompletedTask;
		}

		private async Task SearchProjectsAsync(string text)
		{
			if (_allPartners == null)
				return;

			await FilterItemsAsync(text);
			await SetupPartnersForDisplayAsync();
		}

		#endregion

		#region cancel methods

		private async Task CancelSearchAsync()
		{
			SearchBarText = string.Empty;
			IsCancelButtonVisible = false;
			IsNoResultsScreenVisible = false;
			await FilterItemsAsync(string.Empty);
			await SetupPartnersForDisplayAsync();
		}


		#endregion

		private async Task SetupPartnersForDisplayAsync()
		{
			// An empty filter result clears the list and shows the no-results screen. Otherwise
			// ReplaceRange swaps in the matches in a single step.
			if (!_filteredPartners.Any())
			{
				Partners.Clear();
				IsNoResultsScreenVisible = true;
				return;
			}

			IsNoResultsScreenVisible = false;
			Partners.ReplaceRange(_filteredPartners);
			await Task.CompletedTask;
		}

		private async Task ResetUIAsync()
		{
			Partners.Clear();
			_allPartners?.Clear();
			_filteredPartners?.Clear();

			IsNoResultsScreenVisible = false;
			IsCancelButtonVisible = false;
			SearchBarText = string.Empty;
			await Task.CompletedTask;
		}

		private async Task TogglePartnerSelectionAsync(SelectableTypeDisplayModel<UserInfo> selected)
		{
			// Looks the item up by UserOId in the displayed Partners, so the item that gets
			// toggled is the one currently shown, even if the parameter is a different instance.
			var item = Partners.FirstOrDefault(i => i.Type.UserOId == selected.Type.UserOId);
			if (item == null)
				return;

			item.IsSelected = !item.IsSelected;
			// Keeps SelectedPartners in step with the toggle: a newly selected partner is added if
			// missing, and a deselected one is removed if present. The other two combinations
			// leave the list unchanged.
			var selectedListItem = _transferredData.SelectedPartners.FirstOrDefault(i => i.UserOId == item.Type.UserOId);
			if (selectedListItem == null)
			{
				if (item.IsSelected)
				{
					_transferredData.SelectedPartners.Add(item.Type);
				}
			}
			else
			{
				if (!item.IsSelected)
				{
					_transferredData.SelectedPartners.Remove(selectedListItem);
				}
			}

			// The flag picks the receivers: either the comment visibility view model alone, or
			// both the conversation thread and the visibility view models.
			if (_transferredData.IsFromCommentVisibilityPage)
			{
				NavigationHelper.SendDataToModel<ISelectPartnersPageViewModel, ICommentVisibilityPageViewModel>(
					_transferredData);
			}
			else
			{
				NavigationHelper.SendDataToModel<ISelectPartnersPageViewModel, IConversationThreadPageViewModel>(
					_transferredData);

				NavigationHelper.SendDataToModel<ISelectPartnersPageViewModel, IVisibilityPageViewModel>(
					_transferredData);
			}

			await Task.CompletedTask;
		}

		#region INavigatingViewModel

		bool INavigatingViewModel.IsBusy
		{
			get => IsBusy;
			set => IsBusy = value;
		}

		#endregion
	}
}
