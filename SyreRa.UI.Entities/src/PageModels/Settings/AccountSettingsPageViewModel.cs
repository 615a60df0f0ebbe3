/*
 * Backs a picker page that lists either accounting codes or variance codes and returns the one the
 * user taps. Before Load runs, the caller sets TransferredData; it says which list to show, which
 * item is already selected, and how to send the choice back. Loading fetches the settings from
 * ISettingsService, or reuses the cached response. It then builds SelectableItems and keeps a copy
 * as the full list, which search filters by case-insensitive substring. Tapping an item sends a
 * new transfer object back, either through NavigationHelper or through the caller's callback, and
 * then pops the page.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Constants;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.PageModels.MainTabs;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.Settings
{
    public class AccountSettingsPageViewModel : SyreRaSearchViewModel , IAccountSettingsPageViewModel
    {
        private ISettingsService _settingsService;
        private AccountSettingsDataTransfer _accountSettingsDataTransfer;
        private List<SelectableItemDisplayModel> _searchResults = new List<SelectableItemDisplayModel>();
        private List<SelectableItemDisplayModel> _allAccountingSettingsList = new List<SelectableItemDisplayModel> ();
        /// <summary>
        /// Cached service response, reused across loads until NeedsToRefresh asks for a refetch.
        /// </summary>
        private AccountingSettings _accountSettingsResponse;
        private string _pageTitle;

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        
        public AccountSettingsPageViewModel(ISettingsService settingsService, IAnalyticsService analytics, IMessageDialogService dialog, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base (analytics, dialog, userDataHelper, navigationHelper)
        {
            _settingsService = settingsService;

            // Load passes the shared ClientConstants window to the refresh check.
            Load = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
            });
            // Retry passes a one-second window in place of the shared constant. A fetch still
            // happens whenever nothing is cached.
            Retry = BaseCommand.FromTask(async () =>
            {
                await LoadDataAsync(1);
            });
            UpdateSelectedAccountingSetting = BaseCommand.FromTask(async (s) =>
            {
                await UpdateFilterAsync((SelectableItemDisplayModel)s);
            });
            SelectableItems = new ObservableRangeCollection<SelectableItemDisplayModel>();
        }

        /// <summary>
        /// Nothing is cleared here, so the cached response and lists stay in place between visits.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored, so a previously set transfer stays in use.
                if (value is AccountSettingsDataTransfer dataTransfer)
                    _accountSettingsDataTransfer = dataTransfer;
            }
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> SelectableItems { get; set; }

        public ICommand UpdateSelectedAccountingSetting { get; }

        /// <summary>
        /// LoadCompleted and IsBusy are set before and after the internal call. That call catches
        /// its own exceptions, so a failed fetch still reaches the lines that reset both flags.
        /// </summary>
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
                IsNoResultsScreenVisible = false;

                // The service is called when the refresh window has passed or nothing has been
                // fetched yet; otherwise the cached response is rebuilt into display items.
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)) || _accountSettingsResponse == null)
                {
                    _accountSettingsResponse = await _settingsService.GetAccountingSettings();
                }
                
                await SetAccountingSettingDisplayListAsync();

                // Only _searchResults is updated here. SelectableItems keeps the full list that
                // SetAccountingSettingDisplayListAsync just built.
                await FilterSettingsBySearchStringAsync(SearchBarText);

                if (!SelectableItems.Any())
                {
                    IsNoResultsScreenVisible = true;
                }
                
                ShowErrorScreen = false;
                // Updated only on success; the catch block leaves the previous timestamp.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // This also catches a null transfer or a null ItemDisplay dereferenced while the
                // list is built. Load must therefore follow TransferredData.
                ErrorHappened(e);
            }
        }

        protected override async Task PerformSearchAsync(string searchBarText)
        {
            await FilterSettingsBySearchStringAsync(searchBarText);

            await SetupSelectableItemsForDisplay();
        }

        private async Task FilterSettingsBySearchStringAsync(string searchText)
        {
            if (searchText.IsBlank())
            {
                // reset to all selectable items
                _searchResults = _allAccountingSettingsList;
                IsNoResultsScreenVisible = false;
                return;
            }
            // Both sides are lower-cased invariantly, so the match ignores case: searching "TRA"
            // matches "Travel" and "Contract".
            _searchResults = _allAccountingSettingsList.Where(i => i.Description.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
            await Task.CompletedTask;
        }

        private async Task SetupSelectableItemsForDisplay()
        {
            // Copies the results into the observable collection in one range replacement, so the
            // bound view is refreshed once rather than once per item.
            SelectableItems.ReplaceRange(_searchResults);
            
            if (!_searchResults.Any())
            {
                IsNoResultsScreenVisible = true;
            }
            
            await Task.CompletedTask;
        }

        protected override async Task CancelSearchAsync()
        {
            await FilterSettingsBySearchStringAsync(string.Empty);

            await SetupSelectableItemsForDisplay();

            // Filtering with an empty string already hides the no-results screen. This check
            // repeats it after the full list is shown again.
            if (SelectableItems.Any())
                IsNoResultsScreenVisible = false;
        }

        protected override Task NavigateToFilterPageAsync()
        {
            return Task.CompletedTask;
        }
        
        private async Task UpdateFilterAsync(SelectableItemDisplayModel selectableItemDisplayModel)
        {
            // Type is carried over from the incoming transfer, so the receiver can tell which list
            // the chosen item came from.
            var transferDataToSend = new AccountSettingsDataTransfer
            {
                ItemDisplay = selectableItemDisplayModel,
                Type = _accountSettingsDataTransfer.Type
            };
            if (_accountSettingsDataTransfer.IsFromViewAddEditPurchaseOrderLineItemPage)
            {
                NavigationHelper.SendDataToModel<IAccountSettingsPageViewModel, IViewAddEditPurchaseOrderLineItemPageViewModel>(transferDataToSend);
            }
            else
            {
                // If no callback was supplied, the choice is dropped, but the page still pops.
                _accountSettingsDataTransfer.GetSelectedItemMethod?.Invoke(transferDataToSend);
            }
            await NavigationHelper.PopAsync(Navigation);
        }
        
        /// <summary>
        /// Rebuilds SelectableItems from the cached response according to the transfer's Type. Any
        /// Type without a case leaves the list empty and PageTitle unchanged, so the load shows the
        /// no-results screen.
        /// </summary>
        private async Task SetAccountingSettingDisplayListAsync()
        {
            SelectableItems.Clear();
            IsNoResultsScreenVisible = false;

            switch (_accountSettingsDataTransfer.Type)
            {
                case AccountingSettingsType.AccountingCode:
                    PageTitle = GetTranslation("Choose") + " " + GetTranslation("Accounting_Code");
                    // Accounting codes are sorted by ItemText; variance codes below keep the order
                    // the service returned.
                    foreach (var accountingCode in _accountSettingsResponse.AccountingCodeList.OrderBy(c => c.ItemText))
                    {
                        SelectableItems.AddRange(new List<SelectableItemDisplayModel>
                        {
                            new SelectableItemDisplayModel
                            {
                                Description = accountingCode.ItemText,
                                TypeId = accountingCode.ItemId,
                                IsSelected = (accountingCode.ItemId == _accountSettingsDataTransfer.ItemDisplay.TypeId)
                            }
                        });
                    }
                    break;
                case AccountingSettingsType.VarianceCode:
                    PageTitle = GetTranslation("Choose") + " " + GetTranslation("Variance_Code");
                    foreach (var varianceCode in _accountSettingsResponse.VarianceCodeList)
                    {
                        SelectableItems.AddRange(new List<SelectableItemDisplayModel>
                        {
                            new SelectableItemDisplayModel
                            {
                                Description = varianceCode.ItemText,
                                TypeId = varianceCode.ItemId,
                                IsSelected = (varianceCode.ItemId == _accountSettingsDataTransfer.ItemDisplay.TypeId)
                            }
                        });
                    }
                    break;
            }

            // ToList makes a separate copy. Later ReplaceRange calls on SelectableItems therefore
            // leave the full list that search filters intact.
            _allAccountingSettingsList = SelectableItems.ToList();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base IsBusy, so navigation code
        /// and the page share one busy flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        /// <summary>
        /// Lets callers set the timestamp that each successful load otherwise sets itself.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime)
        {
            LastRefreshTime = dateTime;
        }
    }
}
