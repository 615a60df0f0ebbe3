/*
 * Drives a page for creating or editing one extra charge or one tax line on a change order. The
 * opening page hands over a ChangeOrderExtraChargePageDataTransfer through TransferredData; its
 * IsFromExtraChargeFee flag decides whether the fee fields or the tax fields of the shared
 * ChangeOrderDetails are read and written. The Load command fetches project estimate info and
 * fills the charge type list, the tax calculation options and the field values for the Create or
 * Edit state. After loading, the setters for price, tax amount, tax rate and calculation mode
 * recompute ExtraChargeTotal, which can also flow into RevisedBudget. An accounting code is picked
 * on a settings page through a callback, and PopOutToAddEditChangeOrder validates, writes the
 * values back into the details, sends them to the change order page model and closes this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DataTransfer.Settings;
using MvvmHelpers;
using Xamarin.Forms;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.ChangeOrders;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Page model whose fields are filled while LoadCompleted is false and then kept in step by the
    /// setters once it turns true.
    /// </summary>
    public class COAddEditExtraChargePageViewModel : NavigatingViewModel, ICOAddEditExtraChargePageViewModel
    {
        #region Fields

        private string _pageTitle;
        /// <summary>
        /// Set only by TransferredData; most methods dereference it, so data must be transferred
        /// before Load runs.
        /// </summary>
        private ChangeOrderExtraChargePageDataTransfer _extraChargeDataTransfer;
        private string _userCurrencySymbol;

        private readonly ICurrentProjectHelper _currentProjectHelper;

        private string _description;
        private decimal _clientPrice;
        private decimal _revisedBudget;
        /// <summary>
        /// For a fee this equals ClientPrice; for a tax it is either TaxAmount or TaxRate percent
        /// of the change order subtotal.
        /// </summary>
        private decimal _extraChargeTotal;

        private SelectableItemDisplayModel _selectedChargeType;
        private SelectableItemDisplayModel _selectedTaxCalculation;
        /// <summary>
        /// A TypeId of -1 with an empty description stands for no chosen code; validation reports
        /// that case when budget tracking is on.
        /// </summary>
        private SelectableItemDisplayModel _accountingCode;
        private ObservableRangeCollection<SelectableItemDisplayModel> _availableChargeTypes;
        private ObservableRangeCollection<SelectableItemDisplayModel> _taxCalculations;

        private readonly IFinancialServiceRepository _financialServiceRepository;
        /// <summary>
        /// Filled on each full load; supplies the change order charges and estimate user columns
        /// behind the charge type list and the accounting code lookup.
        /// </summary>
        private ProjectEstimateInfoResponse _projectEstimateInfoResponse;

        private bool _isTaxCalculationsVisible;
        private decimal _taxAmount;
        private decimal _taxRate;
        /// <summary>
        /// True when the Amount tax option is chosen, making TaxAmount rather than TaxRate drive
        /// the tax total.
        /// </summary>
        private bool _isAmountCalculationSelected;

        private bool _isAccountingCodeRowEnabled;
        private bool _isRevisedBudgetRowEnabled;
        private bool _isRevisedBudgetRowVisible;
        private string _clientPriceText;
        /// <summary>
        /// Copied from UsesCostCodes of the estimate info; it switches the client price label and
        /// how strict validation is.
        /// </summary>
        private bool _isBudgetTrackingOn;
        private bool _isClientPriceRowVisible;
        /// <summary>
        /// Taken from the data transfer; UpdateChangeOrderDetails writes the edited values into it
        /// before it is sent back.
        /// </summary>
        private ChangeOrderDetails _changeOrderDetails;

        private readonly IValidationHelper _validationHelper;
        private readonly ICustomAlertHelper _customAlertHelper;
        #endregion

        #region Constructors 

        /// <summary>
        /// The accounting code placeholder and the empty collections are created here, so later
        /// code can read AccountingCode fields and call Clear or ReplaceRange without first
        /// checking for null.
        /// </summary>
        public COAddEditExtraChargePageViewModel(ICustomAlertHelper customAlertHelper, IValidationHelper validationHelper, IFinancialServiceRepository financialServiceRepository, ICurrentProjectHelper currentProjectHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _financialServiceRepository = financialServiceRepository;
            _validationHelper = validationHelper;
            _customAlertHelper = customAlertHelper;

            Load = BaseCommand.FromTask(async () =>
            {
                // The refresh window is passed through to the repository call in
                // LoadDataInternalAsync.
                await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds);
            });

            NavigateToAccountingCodeSettingsPage = BaseCommand.FromTask(async () =>
            {
                await NavigateToAccountingCodeSettingsPageAsync();
            });

            AccountingCode = new SelectableItemDisplayModel
            {
                Description = string.Empty,
                TypeId = -1
            };
            AvailableChargeTypes = new ObservableRangeCollection<SelectableItemDisplayModel>();
            TaxCalculations = new ObservableRangeCollection<SelectableItemDisplayModel>();

            PopOutToAddEditChangeOrder = BaseCommand.FromTask(async () =>
            {
                await PopOutToAddEditChangeOrderAsync();
            });
        }

        #endregion

        #region Binding Proprieties

        /// <summary>
        /// PageTitle
        /// </summary>
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        /// <summary>
        /// Clearing the model empties every bound field and both lists through ResetUIAsync.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored and the previous transfer stays in place.
                if (value is not ChangeOrderExtraChargePageDataTransfer data) return;

                _extraChargeDataTransfer = data;
                _changeOrderDetails = _extraChargeDataTransfer.ChangeOrderDetails;
                UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
                // Clearing the flag makes the next Load do a full fetch; the flag is set only when
                // leaving for the accounting code page.
                BlockExecutingAppearingCommand = false;
            }
        }

        public bool IsTaxCalculationsVisible
        {
            get => _isTaxCalculationsVisible;
            set
            {
                _isTaxCalculationsVisible = value;
                OnPropertyChanged(nameof(IsTaxCalculationsVisible));
            }
        }

        public bool IsAmountCalculationSelected
        {
            get => _isAmountCalculationSelected;
            set
            {
                _isAmountCalculationSelected = value;
                OnPropertyChanged(nameof(IsAmountCalculationSelected));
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

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public decimal ClientPrice
        {
            get => _clientPrice;
            set
            {
                _clientPrice = value;

                // During loading the guard stops each assignment from recalculating; the edit path
                // calls CalculateExtraChargeTotal once after all fields are set.
                if (LoadCompleted)
                {
                    CalculateExtraChargeTotal();
                }
                OnPropertyChanged(nameof(ClientPrice));
            }
        }

        public decimal RevisedBudget
        {
            get => _revisedBudget;
            set
            {
                _revisedBudget = value;
                OnPropertyChanged(nameof(RevisedBudget));
            }
        }

        public decimal ExtraChargeTotal
        {
            get => _extraChargeTotal;
            set
            {
                _extraChargeTotal = value;
                OnPropertyChanged(nameof(ExtraChargeTotal));
            }
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableChargeTypes
        {
            get => _availableChargeTypes;
            set
            {
                _availableChargeTypes = value;
                OnPropertyChanged(nameof(AvailableChargeTypes));
            }
        }

        public SelectableItemDisplayModel SelectedChargeType
        {
            get => _selectedChargeType;
            set
            {
                _selectedChargeType = value;

                if (LoadCompleted)
                {
                    // While loading, visibility and accounting code are not touched here; the edit
                    // path calls SetSelectedChargeTypeUIVisibility itself with the stored id.
                    SetSelectedChargeTypeUIVisibility(_selectedChargeType);
                }
                OnPropertyChanged(nameof(SelectedChargeType));
            }
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> TaxCalculations
        {
            get => _taxCalculations;
            set
            {
                _taxCalculations = value;
                OnPropertyChanged(nameof(TaxCalculations));
            }
        }

        public SelectableItemDisplayModel SelectedTaxCalculation
        {
            get => _selectedTaxCalculation;
            set
            {
                _selectedTaxCalculation = value;

                // A null selection leaves IsAmountCalculationSelected as it was.
                if (_selectedTaxCalculation != null)
                {
                    // The mode is updated before the recalculation below so the new total follows
                    // the newly chosen option.
                    IsAmountCalculationSelected = _selectedTaxCalculation.TypeId == (int)TaxCalculationType.Amount;
                }

                if (LoadCompleted)
                {
                    CalculateExtraChargeTotal();
                }
                OnPropertyChanged(nameof(SelectedTaxCalculation));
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

        public ICommand NavigateToAccountingCodeSettingsPage { get; }

        public decimal TaxAmount
        {
            get => _taxAmount;
            set
            {
                _taxAmount = value;

                if (LoadCompleted)
                {
                    CalculateExtraChargeTotal();
                }
                OnPropertyChanged(nameof(TaxAmount));
            }
        }

        public decimal TaxRate
        {
            get => _taxRate;
            set
            {
                _taxRate = value;
                // The recalculated total is stored in the backing field rather than through the
                // TaxAmount setter, which would recalculate again. In rate mode with rate 8 and
                // subtotal 500 the total is 40, and TaxAmount then shows 40.
                if (LoadCompleted)
                {
                    CalculateExtraChargeTotal();

                    _taxAmount = ExtraChargeTotal;
                }
                // Raised even during loading, so the bound tax amount refreshes in both cases.
                OnPropertyChanged(nameof(TaxAmount));
                OnPropertyChanged(nameof(TaxRate));
            }
        }

        public bool IsAccountingCodeRowEnabled
        {
            get => _isAccountingCodeRowEnabled;
            set
            {
                _isAccountingCodeRowEnabled = value;
                OnPropertyChanged(nameof(IsAccountingCodeRowEnabled));
            }
        }

        public bool IsRevisedBudgetRowEnabled
        {
            get => _isRevisedBudgetRowEnabled;
            set
            {
                _isRevisedBudgetRowEnabled = value;
                OnPropertyChanged(nameof(IsRevisedBudgetRowEnabled));
            }
        }

        public bool IsRevisedBudgetRowVisible
        {
            get => _isRevisedBudgetRowVisible;
            set
            {
                _isRevisedBudgetRowVisible = value;
                OnPropertyChanged(nameof(IsRevisedBudgetRowVisible));
            }
        }

        public string ClientPriceText
        {
            get => _clientPriceText;
            set
            {
                _clientPriceText = value;
                OnPropertyChanged(nameof(ClientPriceText));
            }
        }

        public bool IsBudgetTrackingOn
        {
            get => _isBudgetTrackingOn;
            set
            {
                _isBudgetTrackingOn = value;
                OnPropertyChanged(nameof(IsBudgetTrackingOn));
            }
        }

        public bool IsClientPriceRowVisible
        {
            get => _isClientPriceRowVisible;
            set
            {
                _isClientPriceRowVisible = value;
                OnPropertyChanged(nameof(IsClientPriceRowVisible));
            }
        }

        public ICommand PopOutToAddEditChangeOrder { get; }

        #endregion
       
        #region Methods
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            // LoadCompleted ends true even after a failed fetch, because LoadDataInternalAsync
            // catches its own exceptions.
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync(secondsToRefresh);
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                // A return from the accounting code page skips the fetch, so the values the user
                // typed stay on screen; the flag is cleared so the next appearance reloads.
                if (BlockExecutingAppearingCommand)
                {
                    BlockExecutingAppearingCommand = false;
                    LoadCompleted = true;
                    return;
                }
                // A failed fetch ends in the catch block below and is passed to ErrorHappened.
                _projectEstimateInfoResponse = await _financialServiceRepository.GetProjectEstimateInfo(_currentProjectHelper.ProjectId, secondsToRefresh);
                IsBudgetTrackingOn = _projectEstimateInfoResponse.UsesCostCodes;
                // IsBudgetTrackingOn must be set before this call because SetUIElements uses it to
                // pick the client price label.
                await SetUIElements();

                // Published once both pickers are filled, with this page model as sender.
                MessagingCenter.Instance.Send(this, "ChargeTypesReady");

                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }

        }

        private async Task ResetUIAsync()
        {
            // SelectedChargeType is dereferenced here, so it must hold a model when the page is
            // cleared.
            Description = ClientPriceText = UserCurrencySymbol =
                SelectedChargeType.Description = PageTitle = string.Empty;
            if (SelectedTaxCalculation != null) SelectedTaxCalculation.Description = string.Empty;

            // The assignments run from the right, so TaxAmount is set first and TaxRate last; when
            // LoadCompleted is true the price and tax setters each recalculate the total along the
            // way.
            TaxRate = ClientPrice = RevisedBudget = ExtraChargeTotal = TaxAmount = 0;

            AccountingCode = new SelectableItemDisplayModel
            {
                Description = string.Empty,
                TypeId = -1
            };
            SelectedTaxCalculation = new SelectableItemDisplayModel();

            TaxCalculations.Clear();
            AvailableChargeTypes.Clear();

            SelectedChargeType = new SelectableItemDisplayModel();
            IsRevisedBudgetRowVisible = IsTaxCalculationsVisible = IsAmountCalculationSelected =
                IsAccountingCodeRowEnabled = IsRevisedBudgetRowEnabled = IsBudgetTrackingOn = IsClientPriceRowVisible = false;

            // No asynchronous work is done; the completed task only satisfies the async signature.
            await Task.CompletedTask;
        }

        private async Task SetUIElements()
        {
            // The revised budget row is shown only for the Cost financial structure.
            IsRevisedBudgetRowVisible = _currentProjectHelper.FinancialStructure == ProjectFinancialStructure.Cost;
            // EstimatedProfit projects label the price as revised budget; otherwise the label is
            // client price with budget tracking on and plain price without it.
            ClientPriceText = _currentProjectHelper.FinancialStructure == ProjectFinancialStructure.EstimatedProfit
                ? GetTranslation("RevisedBudget")
                : GetTranslation(IsBudgetTrackingOn ? "Client_Price" : "Price");

            // The two rows are exclusive: a fee shows the client price row, a tax shows the tax
            // calculation row.
            IsClientPriceRowVisible = _extraChargeDataTransfer.IsFromExtraChargeFee;
            IsTaxCalculationsVisible = !_extraChargeDataTransfer.IsFromExtraChargeFee;

            switch (_extraChargeDataTransfer.ExtraChargeState)
            {
                case ChangeOrderExtraChargeState.Create:
                    {
                        PageTitle = GetTranslation("CreateExtraCharge"); 

                        Description = string.Empty;

                        // LoadCompleted is false here, so these zero assignments trigger no
                        // recalculation.
                        TaxRate = ClientPrice = RevisedBudget = ExtraChargeTotal = TaxAmount = 0;
                        AccountingCode = new SelectableItemDisplayModel
                        {
                            Description = string.Empty,
                            TypeId = -1
                        };
                        // A new charge starts with both the accounting code and revised budget
                        // rows editable until a charge type locks them.
                        IsAccountingCodeRowEnabled = IsRevisedBudgetRowEnabled = true;

                        break;
                    }

                case ChangeOrderExtraChargeState.Edit:
                    {
                        SetUIElementsForExtraChargeEdit();

                        break;
                    }
            }

            // Runs for both states, after the field values above are in place.
            await SetExtraChargeBudgetUIElementsAsync();
        }

        private void SetUIElementsForExtraChargeEdit()
        {
            PageTitle = GetTranslation("EditExtraCharge");

            // Fee edits read the extra charge fields of the details; tax edits read the tax
            // fields.
            Description = _extraChargeDataTransfer.IsFromExtraChargeFee
                ? _changeOrderDetails.ExtraChargeDescription
                : _changeOrderDetails.TaxName;

            ClientPrice = _changeOrderDetails.ExtraChargeAmount;

            // Depends on IsRevisedBudgetRowVisible having been set at the start of SetUIElements.
            if (IsRevisedBudgetRowVisible)
            {
                RevisedBudget = _extraChargeDataTransfer.IsFromExtraChargeFee
                    ? _changeOrderDetails.ExtraChargeRevisedBudgetAmount
                    : _changeOrderDetails.TaxRevisedBudgetAmount;
            }

            TaxRate = _changeOrderDetails.TaxRate;
            TaxAmount = _changeOrderDetails.TaxAmount;

            var selectedChargeTypeId = _extraChargeDataTransfer.IsFromExtraChargeFee
                ? _changeOrderDetails.ExtraChargeTypeAssociationId
                : _changeOrderDetails.TaxTypeAssociationId;

            // A model holding only the stored id sets the accounting code and row states now; the
            // real list item is selected later in SetExtraChargeBudgetUIElementsAsync, whose
            // setter skips this step while loading.
            SetSelectedChargeTypeUIVisibility(new SelectableItemDisplayModel { TypeId = selectedChargeTypeId });
            // A stored rate of zero means the tax was saved as a fixed amount, matching the option
            // later selected in the tax picker.
            IsAmountCalculationSelected = _changeOrderDetails.TaxRate == decimal.Zero;
            // Needed because the setters above skip recalculation while LoadCompleted is false.
            CalculateExtraChargeTotal();
        }

        private async Task SetExtraChargeBudgetUIElementsAsync()
        {
            // The picker lists the change order charges first, followed by the estimate user
            // columns.
            var availableChargeTypes = _projectEstimateInfoResponse.ChangeOrderChargeList
                .Select(x => x.ConvertToDisplayModel()).ToList();

            availableChargeTypes.AddRange(_projectEstimateInfoResponse.EstimateUserColumnList
                .Select(c => c.ConvertToDisplayModel()));

            // ReplaceRange keeps the same collection instance that the view is bound to.
            AvailableChargeTypes.ReplaceRange(availableChargeTypes);

            switch (_extraChargeDataTransfer.ExtraChargeState)
            {
                case ChangeOrderExtraChargeState.Create:
                    SelectedChargeType = new SelectableItemDisplayModel();
                    break;
                case ChangeOrderExtraChargeState.Edit:
                    // A stored association id of 0 means no type was set, so the empty model is
                    // selected. A non-zero id not present in the list also yields the empty model.
                    SelectedChargeType = _extraChargeDataTransfer.IsFromExtraChargeFee
                        ? _changeOrderDetails.ExtraChargeTypeAssociationId != 0
                            ? AvailableChargeTypes.FirstOrDefault(c =>
                                c.TypeId == _changeOrderDetails.ExtraChargeTypeAssociationId) ?? new SelectableItemDisplayModel()
                            : new SelectableItemDisplayModel()
                        : _changeOrderDetails.TaxTypeAssociationId != 0
                            ? AvailableChargeTypes.FirstOrDefault(c =>
                                c.TypeId == _changeOrderDetails.TaxTypeAssociationId) ?? new SelectableItemDisplayModel()
                            : new SelectableItemDisplayModel();
                    break;
            }

            if (IsTaxCalculationsVisible)
            {
                TaxCalculations.ReplaceRange(GetTaxCalculations());
                // Index 1 is the Rate option given the order GetTaxCalculations builds; a non-zero
                // stored rate selects it, otherwise Amount is selected. The setter updates the
                // mode but does not recalculate while loading.
                SelectedTaxCalculation = _changeOrderDetails.TaxRate != decimal.Zero
                    ? TaxCalculations[1]
                    : TaxCalculations.FirstOrDefault();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Id 0 is the empty model and changes nothing. Id -1 unlocks both rows and uses a manually
        /// chosen accounting code; any other id is looked up among the estimate user columns.
        /// </summary>
        private void SetSelectedChargeTypeUIVisibility(SelectableItemDisplayModel selectedChargeType)
        {
            if (selectedChargeType.TypeId == 0) return;

            if (selectedChargeType.TypeId == -1)
            {
                IsAccountingCodeRowEnabled = true;
                IsRevisedBudgetRowEnabled = true;
            }

            switch (_extraChargeDataTransfer.ExtraChargeState)
            {
                case ChangeOrderExtraChargeState.Create:
                    if (selectedChargeType.TypeId == -1)
                    {
                        // Only the empty placeholder is replaced, so a code the user already
                        // picked is kept when switching to this type.
                        if (AccountingCode.TypeId == -1 && AccountingCode.Description == string.Empty)
                        {
                            AccountingCode = new SelectableItemDisplayModel
                            {
                                TypeId = -1,
                                Description = string.Empty
                            };
                        }
                    }
                    else
                    {
                        SetAccountingCodeWhenCalculationTypeIsNotCost(selectedChargeType.TypeId);
                    }
                    break;
                case ChangeOrderExtraChargeState.Edit:
                    {
                        if (selectedChargeType.TypeId == -1)
                        {
                            // When editing, the manually chosen cost code stored on the fee or tax
                            // fields of the details is restored.
                            var accountingCodeDescription = _extraChargeDataTransfer.IsFromExtraChargeFee
                                ? _changeOrderDetails.ExtraChargeCostCodeName
                                : _changeOrderDetails.TaxCostCodeName;

                            var accountingCodeId = _extraChargeDataTransfer.IsFromExtraChargeFee
                                ? _changeOrderDetails.ExtraChargeCostCodeId
                                : _changeOrderDetails.TaxCostCodeId;

                            AccountingCode = new SelectableItemDisplayModel
                            {
                                TypeId = accountingCodeId,
                                Description = accountingCodeDescription
                            };
                        }
                        else
                        {
                            SetAccountingCodeWhenCalculationTypeIsNotCost(selectedChargeType.TypeId);
                        }
                        break;
                    }
            }
        }

        private void SetAccountingCodeWhenCalculationTypeIsNotCost(int selectedChargeTypeId)
        {
            // Only estimate user columns are searched; ids from the change order charge list, or a
            // null column list, give no match and leave everything unchanged.
            var foundColumn = _projectEstimateInfoResponse.EstimateUserColumnList?.FirstOrDefault(c =>
                c.EstimateUserColumnId == selectedChargeTypeId);

            if (foundColumn == null) return;
            // A column without its own cost code lets the user choose one, so both rows open and
            // the code is cleared.
            if (foundColumn.CostCodeOId == -1)
            {
                IsAccountingCodeRowEnabled = true;
                IsRevisedBudgetRowEnabled = true;

                AccountingCode = new SelectableItemDisplayModel
                {
                    TypeId = -1,
                    Description = string.Empty
                };
            }
            else
            {
                // A column with a cost code locks that code; the revised budget stays editable
                // only when the column has no markup or margin calculation.
                IsRevisedBudgetRowEnabled = foundColumn.CalculationType == MarkupMarginType.None;
                IsAccountingCodeRowEnabled = false;

                // The existing AccountingCode object is changed in place, so the AccountingCode
                // setter and its change notification are not invoked here.
                AccountingCode.Description = foundColumn.CostCodeName;
                AccountingCode.TypeId = foundColumn.CostCodeOId;
                SetRevisedBudget();
            }
        }

        /// <summary>
        /// A visible but locked revised budget follows the total: with the Cost structure, a locked
        /// row and a total of 40, RevisedBudget becomes 40. An editable or hidden row is left
        /// alone.
        /// </summary>
        private void SetRevisedBudget()
        {
            if (!IsRevisedBudgetRowVisible || IsRevisedBudgetRowEnabled) return;
            RevisedBudget = ExtraChargeTotal;
        }

        /// <summary>
        /// The order matters: Amount at index 0 and Rate at index 1 are relied on when the
        /// selection is restored.
        /// </summary>
        private List<SelectableItemDisplayModel> GetTaxCalculations()
        {
            return new List<SelectableItemDisplayModel>
            {
                new()
                {
                    Description = GetTranslation("AmountTaxType"),
                    TypeId = (int)TaxCalculationType.Amount
                },
                new()
                {
                    Description = GetTranslation("RateTaxType"),
                    TypeId = (int)TaxCalculationType.Rate
                }
            };
        }

        /// <summary>
        /// Callback passed to the accounting settings page; results of any other settings type are
        /// ignored, and the current code object is updated in place.
        /// </summary>
        private void UpdateSelectedAccountingCode(AccountSettingsDataTransfer data)
        {
            if (data.Type != AccountingSettingsType.AccountingCode) return;

            AccountingCode.Description = data.ItemDisplay.Description;
            AccountingCode.TypeId = data.ItemDisplay.TypeId;
        }

        /// <summary>
        /// A fee total is just the client price. A tax total is TaxAmount in amount mode, or
        /// TaxRate times SubTotal divided by 100 in rate mode, so a rate of 7.5 on a subtotal of
        /// 200 gives 15.
        /// </summary>
        private void CalculateExtraChargeTotal()
        {
            if (_extraChargeDataTransfer.IsFromExtraChargeFee)
            {
                ExtraChargeTotal = ClientPrice;
            }
            else
            {
                ExtraChargeTotal = IsAmountCalculationSelected
                    ? TaxAmount
                    : (TaxRate * _changeOrderDetails.SubTotal) / 100;
            }

            // Called after every recalculation so a locked revised budget keeps matching the
            // total.
            SetRevisedBudget();
        }

        /// <summary>
        /// Runs only after validation passes, and writes to the fee fields or the tax fields, never
        /// both.
        /// </summary>
        private void UpdateChangeOrderDetails()
        {
            if (_extraChargeDataTransfer.IsFromExtraChargeFee)
            {
                _changeOrderDetails.ExtraChargeDescription = Description;
                _changeOrderDetails.ExtraChargeAmount = ClientPrice;
                _changeOrderDetails.ExtraChargeTypeAssociationId = SelectedChargeType.TypeId;
                _changeOrderDetails.ExtraChargeCostCodeId = AccountingCode.TypeId;
                _changeOrderDetails.ExtraChargeCostCodeName = AccountingCode.Description;
                _changeOrderDetails.ExtraChargeRevisedBudgetAmount = RevisedBudget;
            }
            else
            {
                // Amount mode stores a rate of zero, and that zero is how a later edit recognises
                // amount mode.
                _changeOrderDetails.TaxRate = SelectedTaxCalculation.TypeId == (int)TaxCalculationType.Amount ? 0 : TaxRate;
                _changeOrderDetails.TaxName = Description;
                _changeOrderDetails.TaxAmount = TaxAmount;
                _changeOrderDetails.TaxTypeAssociationId = SelectedChargeType.TypeId;
                _changeOrderDetails.TaxCostCodeId = AccountingCode.TypeId;
                _changeOrderDetails.TaxCostCodeName = AccountingCode.Description;
                _changeOrderDetails.TaxRevisedBudgetAmount = RevisedBudget;
            }
        }

        /// <summary>
        /// Collects the labels of every missing field and shows them together. Without budget
        /// tracking only the description is required; with it, a fee also needs a non-zero client
        /// price, and every charge needs a charge type and an accounting code.
        /// </summary>
        private async Task<bool> ValidateExtraChargeAsync()
        {
            await Task.Delay(0);
            var listOfValidationErrors = new List<string>();

            if (!IsBudgetTrackingOn)
            {
                if (Description.IsEmpty())
                {
                    listOfValidationErrors.Add(GetTranslation("Description"));
                }
            }
            else
            {
                if (Description.IsEmpty())
                {
                    listOfValidationErrors.Add(GetTranslation("Description"));
                }

                if (_extraChargeDataTransfer.IsFromExtraChargeFee && ClientPrice == decimal.Zero)
                {
                    listOfValidationErrors.Add(GetTranslation("Client_Price"));
                }

                // TypeId 0 is the empty model set when no charge type has been chosen.
                if (SelectedChargeType.TypeId == 0) listOfValidationErrors.Add(GetTranslation("ChargeTypeLabelText"));
                if (AccountingCode.TypeId == -1) listOfValidationErrors.Add(GetTranslation("Accounting_Code"));
            }

            if (!listOfValidationErrors.Any()) return true;

            var validationModel = _validationHelper.GetExtraChargeValidationErrorMessage(
                listOfValidationErrors, GetTranslation("Error_ExtraCharge_Body"));

            // iOS builds use the custom alert helper; other platforms use the standard message
            // dialog. Both paths end by returning false.
            if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.Ios)
            {
                await _customAlertHelper.DisplayCustomAlertAsync(CustomAlertTextAlignType.Undefined,
                    validationModel.Title, validationModel.Content, GetTranslation("Ok"));
            }
            else
            {
                await DisplayMessage(
                    validationModel.Title, validationModel.Content, GetTranslation("Ok"));
            }

            return false;
        }

        private async Task NavigateToAccountingCodeSettingsPageAsync()
        {
            // Set before navigating so the Load that follows the return skips the refetch; the
            // chosen code arrives through UpdateSelectedAccountingCode instead.
            BlockExecutingAppearingCommand = true;

            // With no code chosen, a fresh model with TypeId -1 is sent; otherwise the current
            // AccountingCode object itself is passed.
            var transferDataToSend = new AccountSettingsDataTransfer
            {
                Type = AccountingSettingsType.AccountingCode,
                ItemDisplay = AccountingCode.Description.IsEmpty()
                    ? new SelectableItemDisplayModel { TypeId = -1 }
                    : AccountingCode,
                GetSelectedItemMethod = UpdateSelectedAccountingCode,
            };

            await NavigationHelper.NavigateAsync<IAccountSettingsPageViewModel>(Navigation, transferDataToSend);
        }

        private async Task PopOutToAddEditChangeOrderAsync()
        {
            // Invalid input keeps the user on this page, with the details left unchanged.
            if (!await ValidateExtraChargeAsync()) return;

            UpdateChangeOrderDetails();
            // The updated details are sent to the change order page model before this page is
            // popped.
            NavigationHelper.SendDataToModel<ICOAddEditExtraChargePageViewModel, IAddEditChangeOrderPageViewModel>(_changeOrderDetails);
            await NavigationHelper.PopAsync(Navigation, false);
        }

        #endregion
    }
}
