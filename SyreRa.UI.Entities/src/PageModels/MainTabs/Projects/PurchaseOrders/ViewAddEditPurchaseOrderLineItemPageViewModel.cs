/*
 * Backs a page that shows, creates or edits one purchase order line item and sends the result back
 * to the purchase order page. The incoming transfer object arrives through TransferredData, and
 * the Load command then fills the bound fields from it and from cached accounting settings. It
 * also publishes the unit type list. Picking an accounting or variance code opens the settings
 * page and sets BlockExecutingAppearingCommand, so the next Load keeps the code that ReceiveData
 * writes back. Leaving the page, whether through done or delete, builds a new transfer object from
 * the current field values, hands it to the purchase order page model and pops.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using MvvmHelpers;
using Xamarin.Forms;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    /// <summary>
    /// The page's mode comes from the transfer object's LineItemState: New and Edit are editable,
    /// View is read-only, and Delete is only produced on the way out.
    /// </summary>
    public class ViewAddEditPurchaseOrderLineItemPageViewModel : NavigatingViewModel, IViewAddEditPurchaseOrderLineItemPageViewModel, INavigatingViewModel
    {
        #region Private Properties

        /// <summary>
        /// Set by TransferredData and read by nearly every method below, so it must be assigned
        /// before Load, either navigation command or PopoutToAddEditPurchaseOrder runs.
        /// </summary>
        private ViewAddEditPurchaseOrderLineItemDataTransfer _lineItemDataTransfer;

        private bool _isLineItemInEditState;
        private string _userCurrencySymbol;
        private decimal _quantity;
        private decimal _total;
        private decimal _unitPrice;
        private SelectableItemDisplayModel _accountingCode;
        private SelectableItemDisplayModel _varianceCode;
        private string _lineItemDescription;
        private bool _isVariancePO;
        private SelectableItemDisplayModel _selectedUnitType;
        private string _pageTitle;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private string _doneToolBarItemText;
        /// <summary>
        /// Cached settings holding the unit-of-measure list. They are fetched again only when they
        /// are null or NeedsToRefresh reports them stale.
        /// </summary>
        private AccountingSettings _accountSettingsResponse;
        private readonly ISettingsService _settingsService;
        private ObservableRangeCollection<SelectableItemDisplayModel> _availableUnitTypes;
        private readonly IMapper _mapper;
        private bool _canUserDeleteLineItem;

        #endregion

        public ViewAddEditPurchaseOrderLineItemPageViewModel(IMapper mapper,
            ISettingsService settingsService,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) :
            base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _settingsService = settingsService;
            _mapper = mapper;
            // Load uses the shared refresh window, while Retry goes through RetryLoadDataAsync,
            // which passes zero seconds and clears the skip flag first.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            _currentProjectHelper = currentProjectHelper;
            NavigateToAccountingCodeSettingsPage = BaseCommand.FromTask(async () => await NavigateToAccountingCodeSettingsPageAsync());
            NavigateToVarianceCodeSettingsPage = BaseCommand.FromTask(async () => await NavigateToVarianceCodeSettingsPageAsync());
            // Passing false keeps the incoming LineItemState in the data sent back; only
            // DeleteLineItemAsync passes true.
            PopoutToAddEditPurchaseOrder = BaseCommand.FromTask(async () => await PopoutToAddEditPurchaseOrderAsync(false));
            // Created once here. Later code only calls ReplaceRange and Clear on it, so views
            // bound to this instance keep the same collection.
            AvailableUnitTypes = new ObservableRangeCollection<SelectableItemDisplayModel>();
            DeleteLineItem = BaseCommand.FromTask(async () => await DeleteLineItemAsync());
        }

        #region Properties

        public string DoneToolBarItemText
        {
            get => _doneToolBarItemText;
            set
            {
                _doneToolBarItemText = value;
                OnPropertyChanged(nameof(DoneToolBarItemText));
            }
        }
        public bool IsLineItemInEditState
        {
            get => _isLineItemInEditState;
            set
            {
                _isLineItemInEditState = value;
                OnPropertyChanged(nameof(IsLineItemInEditState));
            }
        }

        public bool IsVariancePO
        {
            get => _isVariancePO;
            set
            {
                _isVariancePO = value;
                OnPropertyChanged(nameof(IsVariancePO));
            }
        }

        public string LineItemDescription
        {
            get => _lineItemDescription;
            set
            {
                _lineItemDescription = value;
                OnPropertyChanged(nameof(LineItemDescription));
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

        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableUnitTypes
        {
            get => _availableUnitTypes;
            set
            {
                _availableUnitTypes = value;
                OnPropertyChanged(nameof(AvailableUnitTypes));
            }
        }

        public SelectableItemDisplayModel SelectedUnitType
        {
            get => _selectedUnitType;
            set
            {
                _selectedUnitType = value;
                OnPropertyChanged(nameof(SelectedUnitType));
            }
        }

        public SelectableItemDisplayModel AccountingCode
        {
            get => _accountingCode;
            set
            {
                _accountingCode = value;
                OnPropertyChanged(nameof(AccountingCode));
            }
        }

        public SelectableItemDisplayModel VarianceCode
        {
            get => _varianceCode;
            set
            {
                _varianceCode = value;
                OnPropertyChanged(nameof(VarianceCode));
            }
        }

        /// <summary>
        /// Both UnitPrice and Quantity recompute Total from the two current factors on every set.
        /// For example, Quantity 3 and UnitPrice 2.50 give Total 7.50. A value written straight to
        /// Total lasts only until either factor changes again.
        /// </summary>
        public decimal UnitPrice
        {
            get => _unitPrice;
            set
            {
                _unitPrice = value;
                Total = Quantity * UnitPrice;
                OnPropertyChanged(nameof(UnitPrice));
            }
        }

        public decimal Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
                Total = Quantity * UnitPrice;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }

        public ICommand NavigateToAccountingCodeSettingsPage { get; }
        public ICommand NavigateToVarianceCodeSettingsPage { get; }
        public ICommand PopoutToAddEditPurchaseOrder { get; }

        public bool CanUserDeleteLineItem
        {
            get => _canUserDeleteLineItem;
            set
            {
                _canUserDeleteLineItem = value;
                OnPropertyChanged(nameof(CanUserDeleteLineItem));
            }
        }

        public ICommand DeleteLineItem { get; }
        #endregion

        /// <summary>
        /// Values of any other type are ignored and leave the previous transfer object in place.
        /// PageTitle is blanked until Load fills it.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (!(value is ViewAddEditPurchaseOrderLineItemDataTransfer)) return;
                _lineItemDataTransfer = (ViewAddEditPurchaseOrderLineItemDataTransfer)value;
                PageTitle = string.Empty;
            }
        }

        #region Private Methods

        /// <summary>
        /// A true BlockExecutingAppearingCommand means the user is returning from the settings
        /// page. Reloading then would rebuild AccountingCode and VarianceCode from the transfer
        /// object and discard the code just received. So the flag is consumed, the load is marked
        /// complete, and nothing is reloaded.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            if (BlockExecutingAppearingCommand)
            {
                BlockExecutingAppearingCommand = false;
                LoadCompleted = true;
                return;
            }

            LoadCompleted = false;
            IsBusy = true;
            // LoadDataInternalAsync catches every exception itself, so IsBusy and LoadCompleted
            // are always restored here.
            await LoadDataInternalAsync(secondsToRefresh);
            IsBusy = false;
            LoadCompleted = true;
        }

        /// <summary>
        /// This is used to retry load data in the case of errors after a user clicks try again
        /// </summary>
        /// <returns></returns>
        private async Task RetryLoadDataAsync()
        {
            // The flag is cleared so that a retry right after returning from the settings page
            // still performs a full load.
            BlockExecutingAppearingCommand = false;
            await LoadDataAsync(0);
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                // The settings are fetched on the first load, when the cache is null, or when the
                // refresh window has passed since LastRefreshTime. Otherwise the cached response
                // is reused.
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)) || _accountSettingsResponse == null)
                {
                    _accountSettingsResponse = await _settingsService.GetAccountingSettings();
                }

                // SetUIElementsAsync runs before SetAvailableUnitTypesAsync, and the latter needs
                // both the transfer object and _accountSettingsResponse.
                await SetUIElementsAsync();
                await SetAvailableUnitTypesAsync();
                // The error screen is hidden and LastRefreshTime is advanced only when every step
                // succeeded.
                ShowErrorScreen = false;
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // On failure, LastRefreshTime stays unchanged, so the next Load tries the fetch
                // again.
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// Resets every bound field to its blank state through ResetDataAsync.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetDataAsync();
        }

        private async Task ResetDataAsync()
        {
            // This clears the description on the current SelectedUnitType and VarianceCode
            // objects when they have been assigned. AccountingCode is left as it
            // is.
            if (SelectedUnitType != null) SelectedUnitType.Description = string.Empty;
            if (VarianceCode != null) VarianceCode.Description = string.Empty;
            LineItemDescription = UserCurrencySymbol = string.Empty;
            PageTitle = string.Empty;
            // The chained assignment runs from the right. Total is set to zero first, then the
            // Quantity setter recomputes Total as 0 × UnitPrice, then the UnitPrice setter
            // recomputes it again, so all three end at zero.
            UnitPrice = Quantity = Total = default(decimal);
            AvailableUnitTypes.Clear();
            IsLineItemInEditState = false;
            IsLineItemInEditState = CanUserDeleteLineItem = IsVariancePO = false;
            // Everything above runs synchronously; the await only satisfies the async Task
            // signature.
            await Task.CompletedTask;
        }

        private async Task SetUIElementsAsync()
        {
            // Set before the amounts, which the view formats with it as they change.
            UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
            SetUIElementsByItemState();
            // Only New and Edit count as editable. View, and any other state, leaves the page
            // read-only.
            IsLineItemInEditState = _lineItemDataTransfer.LineItemState == PurchaseOrderLineItemState.New || _lineItemDataTransfer.LineItemState == PurchaseOrderLineItemState.Edit;
            // Deleting is offered only for an existing line opened for editing, not for a new or
            // viewed one.
            CanUserDeleteLineItem = _lineItemDataTransfer.LineItemState == PurchaseOrderLineItemState.Edit;

            IsVariancePO = _lineItemDataTransfer.IsVariancePO;
            await Task.CompletedTask;
        }

        private void SetUIElementsByItemState()
        {
            // States without a case here, such as Delete, leave every field as it was.
            switch (_lineItemDataTransfer.LineItemState)
            {
                case PurchaseOrderLineItemState.New:
                    PageTitle = GetTranslation("Create") + " " + GetTranslation("Line") + " " + GetTranslation("Item");
                    DoneToolBarItemText = GetTranslation("Done");
                    // Total is assigned before UnitPrice and Quantity, and each of those setters
                    // recomputes Total. The final Total is therefore always Quantity × UnitPrice.
                    // In Edit and View the stored Total is replaced: a stored Total of 10 with
                    // UnitCost 4 and Quantity 2 ends as 8.
                    Total = decimal.Zero;
                    UnitPrice = decimal.Zero;
                    Quantity = _lineItemDataTransfer.PurchaseOrderLineItem.Quantity;
                    // A TypeId of -1 with an empty description stands for no code selected, the
                    // same marker the navigation methods build for a blank New line.
                    AccountingCode = new SelectableItemDisplayModel
                    {
                        Description = string.Empty,
                        TypeId = -1
                    };
                    VarianceCode = new SelectableItemDisplayModel
                    {
                        Description = string.Empty,
                        TypeId = -1
                    };
                    LineItemDescription = string.Empty;
                    break;
                case PurchaseOrderLineItemState.Edit:
                    PageTitle = GetTranslation("Edit") + " " + GetTranslation("Line") + " " + GetTranslation("Item");
                    // Done text and editability are also set in Edit, so the user can save changes
                    // to an existing line.
                    DoneToolBarItemText = GetTranslation("Done");
                    Total = _lineItemDataTransfer.PurchaseOrderLineItem.Total;
                    UnitPrice = _lineItemDataTransfer.PurchaseOrderLineItem.UnitCost;
                    Quantity = _lineItemDataTransfer.PurchaseOrderLineItem.Quantity;
                    AccountingCode = new SelectableItemDisplayModel
                    {
                        Description = _lineItemDataTransfer.PurchaseOrderLineItem.CostCodeDisplayName,
                        TypeId = _lineItemDataTransfer.PurchaseOrderLineItem.CostCodeOId
                    };
                    VarianceCode = new SelectableItemDisplayModel
                    {
                        Description = _lineItemDataTransfer.PurchaseOrderLineItem.VarianceCodeDisplayName,
                        TypeId = _lineItemDataTransfer.PurchaseOrderLineItem.ContractorVarianceCodeId
                    };
                    LineItemDescription = _lineItemDataTransfer.PurchaseOrderLineItem.Description;
                    break;
                case PurchaseOrderLineItemState.View:
                    PageTitle = GetTranslation("View") + " " + GetTranslation("Line") + " " + GetTranslation("Item");
                    // An empty Done text gives the read-only View mode no done action label.
                    DoneToolBarItemText = string.Empty;
                    Total = _lineItemDataTransfer.PurchaseOrderLineItem.Total;
                    UnitPrice = _lineItemDataTransfer.PurchaseOrderLineItem.UnitCost;
                    Quantity = _lineItemDataTransfer.PurchaseOrderLineItem.Quantity;
                    AccountingCode = new SelectableItemDisplayModel
                    {
                        Description = _lineItemDataTransfer.PurchaseOrderLineItem.CostCodeDisplayName,
                        TypeId = _lineItemDataTransfer.PurchaseOrderLineItem.CostCodeOId
                    };
                    VarianceCode = new SelectableItemDisplayModel
                    {
                        Description = _lineItemDataTransfer.PurchaseOrderLineItem.VarianceCodeDisplayName,
                        TypeId = _lineItemDataTransfer.PurchaseOrderLineItem.ContractorVarianceCodeId
                    };
                    LineItemDescription = _lineItemDataTransfer.PurchaseOrderLineItem.Description;
                    break;
            }
        }


        private async Task SetAvailableUnitTypesAsync()
        {
            // ReplaceRange swaps the whole list at once rather than adding items one by one.
            AvailableUnitTypes.ReplaceRange(_accountSettingsResponse.ContractorUnitOfMeasureList.ConvertToDisplayList(_mapper));
            // The current unit is matched by comparing its Description with the line's UnitType
            // string. When nothing matches, a new empty model is used, so SelectedUnitType is
            // never null when read elsewhere.
            SelectedUnitType = AvailableUnitTypes.FirstOrDefault(c => c.Description == _lineItemDataTransfer.PurchaseOrderLineItem.UnitType) ?? new SelectableItemDisplayModel();

            // Subscribers are notified only after both the list and the selected unit type are in
            // place.
            MessagingCenter.Instance.Send(this, "UnitTypesReady");
            await Task.CompletedTask;
        }

        /// <summary>
        /// Counts a line as empty when the description and both code descriptions are blank,
        /// Quantity is exactly one, the unit type has a null description and UnitPrice is zero.
        /// </summary>
        private bool IsLineItemEmpty()
        {
            return LineItemDescription == string.Empty &&
                   VarianceCode.Description == string.Empty &&
                   AccountingCode.Description == string.Empty &&
                   Quantity == decimal.One &&
                   SelectedUnitType.Description == null &&
                   UnitPrice == decimal.Zero;
        }

        private async Task DeleteLineItemAsync()
        {
            // Waits for the user's answer; on No the page stays open and nothing is sent.
            bool deleteLineItemConfirmation = await ConfirmAsync(GetTranslation("Delete") + "?", GetTranslation("DeleteLineItem_MessageBody"),
                GetTranslation("Yes"), GetTranslation("No"));

            if (!deleteLineItemConfirmation) return;
            // Passing true makes the outgoing state Delete. The current field values still travel
            // with it, including the line's ids.
            await PopoutToAddEditPurchaseOrderAsync(true);
        }

        private async Task NavigateToAccountingCodeSettingsPageAsync()
        {
            // Set before navigating so that when this page reappears, Load skips its reload and
            // the value sent back to ReceiveData is kept.
            BlockExecutingAppearingCommand = true;
            AccountSettingsDataTransfer transferDataToSend = new AccountSettingsDataTransfer
            {
                Type = AccountingSettingsType.Accounting,
                IsFromViewAddEditPurchaseOrderLineItemPage = true
            };

            switch (_lineItemDataTransfer.LineItemState)
            {
                case PurchaseOrderLineItemState.New:
                    // A new line with a blank code sends a fresh model with TypeId -1 instead of
                    // the current placeholder object.
                    transferDataToSend.ItemDisplay = !AccountingCode.Description.IsEmpty() ? AccountingCode : new SelectableItemDisplayModel { TypeId = -1 };
                    break;
                case PurchaseOrderLineItemState.View:
                case PurchaseOrderLineItemState.Edit:
                    // View and Edit send the current AccountingCode object itself.
                    transferDataToSend.ItemDisplay = AccountingCode;
                    break;

            }
            await NavigationHelper.NavigateAsync<IAccountSettingsPageViewModel>(Navigation, transferDataToSend);
        }

        private async Task NavigateToVarianceCodeSettingsPageAsync()
        {
            // Set before navigating for the same reason as in
            // NavigateToAccountingCodeSettingsPageAsync: Load must not overwrite the variance code
            // the settings page returns.
            BlockExecutingAppearingCommand = true;
            AccountSettingsDataTransfer transferDataToSend = new AccountSettingsDataTransfer
            {
                Type = AccountingSettingsType.Contractor,
                IsFromViewAddEditPurchaseOrderLineItemPage = true
            };

            switch (_lineItemDataTransfer.LineItemState)
            {
                case PurchaseOrderLineItemState.New:
                    // Same rule as the accounting code: a new line with a blank variance code
                    // sends a fresh -1 model.
                    transferDataToSend.ItemDisplay = !VarianceCode.Description.IsEmpty() ? VarianceCode : new SelectableItemDisplayModel { TypeId = -1 };
                    break;
                case PurchaseOrderLineItemState.View:
                case PurchaseOrderLineItemState.Edit:
                    transferDataToSend.ItemDisplay = VarianceCode;
                    break;

            }

            await NavigationHelper.NavigateAsync<IAccountSettingsPageViewModel>(Navigation, transferDataToSend);
        }

        private async Task PopoutToAddEditPurchaseOrderAsync(bool shouldDeleteLineItem)
        {
            // Cleared so that a later Load on this view model is not skipped because of an earlier
            // trip to the settings page.
            BlockExecutingAppearingCommand = false;
            ViewAddEditPurchaseOrderLineItemDataTransfer transferDataToSend = new ViewAddEditPurchaseOrderLineItemDataTransfer()
            {
                IsVariancePO = _lineItemDataTransfer.IsVariancePO,
                LineItemState = shouldDeleteLineItem ? PurchaseOrderLineItemState.Delete : _lineItemDataTransfer.LineItemState,
                PurchaseOrderLineItem = new Core.Entities.Responses.Projects.PurchaseOrders.PurchaseOrderLineItem
                {
                    Description = LineItemDescription,
                    ContractorVarianceCodeId = VarianceCode.TypeId,
                    VarianceCodeDisplayName = VarianceCode.Description ?? string.Empty,
                    CostCodeOId = AccountingCode.TypeId,
                    CostCodeDisplayName = AccountingCode.Description ?? string.Empty,
                    Quantity = Quantity,
                    UnitType = SelectedUnitType.Description ?? string.Empty,
                    ContractorUnitOfMeasureId = SelectedUnitType.Description.IsEmpty() ? -1 : SelectedUnitType.TypeId,
                    UnitCost = UnitPrice,
                    Total = Total,
                    DisplayOrder = _lineItemDataTransfer.PurchaseOrderLineItem.DisplayOrder,

                    // For new purchase orders, the purchase order id only exists in database
                    // and not in the client app until after a successful server call
                    // thus, we need to set the id to -1 ourselves
                    PurchaseOrderLineId = _lineItemDataTransfer.LineItemState == PurchaseOrderLineItemState.New
                        ? -1
                        : _lineItemDataTransfer.PurchaseOrderLineItem.PurchaseOrderLineId,
                    POLineTempId = _lineItemDataTransfer.LineItemState == PurchaseOrderLineItemState.New ? Guid.NewGuid() : _lineItemDataTransfer.PurchaseOrderLineItem.POLineTempId
                }
            };

            // The data is handed to the purchase order page model before this page is popped,
            // without animation.
            NavigationHelper.SendDataToModel<IViewAddEditPurchaseOrderLineItemPageViewModel,
                IAddEditPurchaseOrderPageViewModel>(transferDataToSend);
            await NavigationHelper.PopAsync(Navigation, false);
        }
        #endregion

        /// <summary>
        /// Only data from the account settings page is handled; any other sender or payload type is
        /// ignored.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IAccountSettingsPageViewModel) &&
                dataToReceive is AccountSettingsDataTransfer accountSettingsDataTransfer)
            {
                switch (accountSettingsDataTransfer.Type)
                {
                    case AccountingSettingsType.Accounting:
                        // The received values are copied into the existing AccountingCode and
                        // VarianceCode objects in place. Their setters are never called, so this
                        // class raises no change notification for those two properties. In Edit
                        // and View, the object passed out is the same one being updated.
                        AccountingCode.Description = accountSettingsDataTransfer.ItemDisplay.Description;
                        AccountingCode.TypeId = accountSettingsDataTransfer.ItemDisplay.TypeId;
                        break;
                    case AccountingSettingsType.Contractor:
                        VarianceCode.Description = accountSettingsDataTransfer.ItemDisplay.Description;
                        VarianceCode.TypeId = accountSettingsDataTransfer.ItemDisplay.TypeId;
                        break;
                }

            }
        }

        #region Explicit Implementations
        /// <summary>
        /// The explicit interface member reads and writes the same IsBusy flag that LoadDataAsync
        /// sets.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}
