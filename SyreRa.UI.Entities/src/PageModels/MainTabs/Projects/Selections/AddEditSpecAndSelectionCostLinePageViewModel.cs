/*
 * Drives a page that creates or edits one cost line of a spec-and-selection item. The incoming
 * data transfer sets the Add or Edit state and the page title. On load, the view model fetches the
 * contractor accounting settings and the project estimate info, then builds the bound display
 * model: cost type and unit pickers, plus one markup, margin or tax row per estimate user column.
 * Save validates the line, stamps the estimate id on it, hands the transfer back to the add/edit
 * selection page model and pops the page; delete does the same with a Delete state.
 * TransferredData must be set before Load runs, because building the form reads the transfer.
 */
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorSettings;
using SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.SpecsAndSelections;


namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    public class AddEditSpecAndSelectionCostLinePageViewModel : NavigatingViewModel, IAddEditSpecAndSelectionCostLinePageViewModel
    {
        private readonly ISettingsServiceRepository _settingsServiceRepository;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IMapper _mapper;
        private readonly IFinancialServiceRepository _financialServiceRepository;

        SpecAndSelectionCostLineItemDisplayModel _costLineDisplayModel;
        /// <summary>
        /// Accounting settings from the last successful load; SetUIElements reorders its
        /// CostTypesList in place by DisplayOrder.
        /// </summary>
        AccountingSettings _accountingSettings;
        /// <summary>
        /// Estimate info from the last load; it supplies ShowMarkUpByRow, the user columns for a
        /// new line, and the EstimateId stamped onto a saved line.
        /// </summary>
        ProjectEstimateInfoResponse _estimateResponse;

        string _projectCurrencySymbol;

        string _pageTitle;
        private readonly ICustomAlertHelper _customAlertHelper;
        private readonly IValidationHelper _validationHelper;

        public AddEditSpecAndSelectionCostLinePageViewModel(IValidationHelper validationHelper, ICustomAlertHelper customAlertHelper, IFinancialServiceRepository financialServiceRepository, ICurrentProjectHelper currentProjectHelper, IMapper mapper, ISettingsServiceRepository settingsServiceRepository, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _customAlertHelper = customAlertHelper;
            _validationHelper = validationHelper;
            _currentProjectHelper = currentProjectHelper;
            _financialServiceRepository = financialServiceRepository;

            // Load and Retry share one load path and differ only in the secondsToRefresh value
            // handed to both repository calls.
            Load = BaseCommand.FromTask(() => LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(() => LoadDataAsync(1));
            _settingsServiceRepository = settingsServiceRepository;
            _mapper = mapper;
            NavigateToAccountingSettingsPage = BaseCommand.FromTask(NavigateToAccountingSettingsPageAsync);
            SaveCostLine = BaseCommand.FromTask(SaveCostLineAsync);
            DeleteCostLine = BaseCommand.FromTask(DeleteCostLineAsync);
        }

        public override object TransferredData
        {
            set
            {
                // Any other kind of value is ignored, leaving the previous transfer and title in
                // place.
                if (!(value is AddEditSpecAndSelectionCostLineDataTransfer dataTransfer))
                    return;

                // Clearing this flag lets the next load fetch again and rebuild the form for the
                // newly received transfer.
                BlockExecutingAppearingCommand = false;

                _dataTransfer = dataTransfer;

                // Only Add gets the create title; every other state, including Edit, gets the edit
                // title.
                PageTitle = _dataTransfer.LineItemState == SpecAndSelectionLineItemState.Add
                    ? GetTranslation("CreateACostLine")
                    : GetTranslation("EditCostLine");
            }
        }

        public string ProjectCurrencySymbol
        {
            get => _projectCurrencySymbol;
            set
            {
                _projectCurrencySymbol = value;
                OnPropertyChanged();
            }
        }

        public SpecAndSelectionCostLineItemDisplayModel CostLineDisplayModel
        {
            get => _costLineDisplayModel;
            set
            {
                _costLineDisplayModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base flag, so the interface and
        /// the base class share one busy state.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }

        public ICommand NavigateToAccountingSettingsPage { get; }
        public ICommand SaveCostLine { get; }
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        public ICommand DeleteCostLine { get; }
        /// <summary>
        /// Set by TransferredData; its LineItemState picks Add or Edit, and the same object is
        /// changed in place and sent back on save or delete.
        /// </summary>
        private AddEditSpecAndSelectionCostLineDataTransfer _dataTransfer;
        bool isDeleteCostLineButtonVisible;
        public bool IsDeleteCostLineButtonVisible
        {
            get => isDeleteCostLineButtonVisible;
            set
            {
                isDeleteCostLineButtonVisible = value;
                OnPropertyChanged();
            }
        }

        #region Internal Methods

        private async Task LoadDataAsync(int secondsToRefresh)
        {
            // LoadCompleted stays false while the rows are built, so the UpdateTotalCost callbacks
            // fired by setting row values do nothing until the whole form exists. Exceptions are
            // caught inside the inner call, so both flags are always reset afterwards.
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
                // Once a load has succeeded, later appearances skip everything until a new
                // TransferredData clears the flag.
                if (!BlockExecutingAppearingCommand)
                {
                    // First load will call this API, posterior loads will not call the API
                    ProjectCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
                    // The two fetches run one after the other; the estimate info is requested for
                    // the current project's id.
                    _accountingSettings = await _settingsServiceRepository.GetContractorAccountingSettings(secondsToRefresh);
                    _estimateResponse = await _financialServiceRepository.GetProjectEstimateInfo(_currentProjectHelper.ProjectId, secondsToRefresh);

                    SetUIElements();

                    // Send this message in case of returning back to this page. Picker items would be updated if there is any accounting change.
                    MessagingCenter.Instance.Send(this, "PickerItemsReady");
                    // Set only after success; if anything above throws, the flag stays false, so
                    // Retry can run the whole load again.
                    BlockExecutingAppearingCommand = true;
                    ShowErrorScreen = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the repositories or from building the form are passed to the
                // base error handling instead of propagating out of the command.
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// Requires _dataTransfer, _accountingSettings and _estimateResponse to be set. It replaces
        /// CostLineDisplayModel, so any previous form state is discarded.
        /// </summary>
        private void SetUIElements()
        {
            IsDeleteCostLineButtonVisible = _dataTransfer.LineItemState == SpecAndSelectionLineItemState.Edit;
            // Sorting happens in place on the settings object, so both the picker list and the
            // default lookup follow DisplayOrder.
            _accountingSettings.CostTypesList = _accountingSettings.CostTypesList.OrderBy(x => x.DisplayOrder).ToList();

            // Null when no cost type is flagged as default; the Add branch and the row builder
            // both handle that.
            GenericListItem defaultCostType = _accountingSettings.CostTypesList.FirstOrDefault(x => x.IsDefault);

            // When the estimate shows markup by row, the display model is built with markup and
            // margin not editable on this line.
            bool isEditableMarkupMargin = !_estimateResponse.ShowMarkUpByRow;

            if (_dataTransfer.LineItemState == SpecAndSelectionLineItemState.Add)
            {
                // A new line starts with the default cost type, the first unit of measure (null if
                // the list is empty) and a zero total.
                CostLineDisplayModel = new SpecAndSelectionCostLineItemDisplayModel(isEditableMarkupMargin);
                // Must run after CostLineDisplayModel is assigned, because it fills that model's
                // own picker collections.
                SetAvailableCostAndUnitTypes();

                CostLineDisplayModel.SelectedCostType = defaultCostType?.ConvertToDisplayModel(_mapper, string.Empty);
                CostLineDisplayModel.SelectedUnitType = _accountingSettings.ContractorUnitOfMeasureList.FirstOrDefault()?.ConvertToDisplayModel(_mapper, string.Empty);
                CostLineDisplayModel.TotalCostLineAmount = decimal.Zero;

                // New lines take their rows from the estimate's user columns, sorted in place by
                // DisplayOrder.
                _estimateResponse.EstimateUserColumnList = _estimateResponse.EstimateUserColumnList.OrderBy(x => x.DisplayOrder).ToList();

                BuildEstimateUserColumnDisplayList(defaultCostType, _estimateResponse.EstimateUserColumnList);
            }
            else // Edit
            {
                // Edit rebuilds the form from the stored line. The accounting code is recreated
                // from its id and name, and the cost and unit types are matched by id; an id
                // missing from the settings lists leaves that selection null.
                CostLineDisplayModel = new SpecAndSelectionCostLineItemDisplayModel(_dataTransfer.CostLineToSave, isEditableMarkupMargin);
                SetAvailableCostAndUnitTypes();

                CostLineDisplayModel.AccountingCodeDisplayModel = new SelectableItemDisplayModel
                {
                    TypeId = _dataTransfer.CostLineToSave.CostCodeOId,
                    Description = _dataTransfer.CostLineToSave.CostCodeName
                };

                CostLineDisplayModel.SelectedCostType = _accountingSettings.CostTypesList
                    .FirstOrDefault(x => x.ItemId == _dataTransfer.CostLineToSave.ContractorEstimateCostTypeId)
                    ?.ConvertToDisplayModel(_mapper, string.Empty);

                CostLineDisplayModel.SelectedUnitType = _accountingSettings.ContractorUnitOfMeasureList
                        .FirstOrDefault(x => x.ItemId == _dataTransfer.CostLineToSave.ContractorUnitOfMeasureId)
                        ?.ConvertToDisplayModel(_mapper, string.Empty);

                // Rows come from the line's own user columns in their stored order, not from the
                // estimate.
                BuildEstimateUserColumnDisplayList(defaultCostType, _dataTransfer.CostLineToSave.EstimateUserColumnList);

                // The total starts from the stored sell price rather than being recomputed.
                CostLineDisplayModel.TotalCostLineAmount = _dataTransfer.CostLineToSave.SellPrice;
            }
        }

        private void SetAvailableCostAndUnitTypes()
        {
            CostLineDisplayModel.AvailableUnitTypes.ReplaceRange(_accountingSettings.ContractorUnitOfMeasureList.ConvertToDisplayList(_mapper));
            CostLineDisplayModel.AvailableCostTypes.ReplaceRange(_accountingSettings.CostTypesList.ConvertToDisplayList(_mapper));
        }

        /// <summary>
        /// Marges the corresponding data in order to form the markup, margin section list
        /// </summary>
        private void BuildEstimateUserColumnDisplayList(GenericListItem defaultCostType, List<EstimateUserColumn> estimateUserColumnList)
        {
            // One list is shared by every row. Index 0 is Percentage and index 1 is Fixed, and the
            // selections below rely on that order.
            ObservableRangeCollection<SelectableItemDisplayModel> availableCalculationTypes = GetAvailableCalculationTypes();

            List<MarkupMarginAndTaxEditorDisplayModel> estimateUserColumnDisplayList = new List<MarkupMarginAndTaxEditorDisplayModel>();

            foreach (EstimateUserColumn item in estimateUserColumnList)
            {
                MarkupMarginAndTaxEditorDisplayModel newItem = new MarkupMarginAndTaxEditorDisplayModel
                {
                    UpdateTotalCost = () =>
                    {
                        if (LoadCompleted)
                            CostLineDisplayModel.UpdateTotalCost();
                    },
                    EstimateUserColumnId = item.EstimateUserColumnId,
                    ChargeName = item.ChargeName,
                    AvailableCalculationTypes = availableCalculationTypes,
                    MarkupMarginCalculationType = item.CalculationType,
                    DefaultUserColumnMultipliers = item.CostTypeMultiplierList
                };

                if (_dataTransfer.LineItemState == SpecAndSelectionLineItemState.Add)
                {
                    // Falls back to a null multiplier when there is no default cost type or when
                    // this column has no entry for it.
                    EstimateCostTypeMultiplier defaultMultiplier = defaultCostType.IsNull() ? null
                        : item.CostTypeMultiplierList.FirstOrDefault(x => x.ContractorEstimateCostTypeId == defaultCostType.ItemId);

                    newItem.FixedAmount = decimal.Zero;
                    // Multipliers are stored as fractions and shown as percentages; for example,
                    // 0.15 becomes 15, and a missing multiplier becomes 0.
                    newItem.PercentageRate = defaultMultiplier.IsNull() ? decimal.Zero : defaultMultiplier.Multiplier * 100;
                    newItem.TotalEstimateUserColumnAmount = decimal.Zero;

                    newItem.SelectedType = availableCalculationTypes[0];
                }
                else // Edit
                {
                    // A calculated column is shown as a percentage row with a zero fixed amount;
                    // otherwise the stored Amount becomes the fixed amount. Both keep Amount as
                    // the row total, and a multiplier of 0.2 shows as 20.
                    newItem.FixedAmount = item.ValueIsCalculated ? decimal.Zero : item.Amount;
                    newItem.PercentageRate = item.Multiplier * 100;
                    newItem.TotalEstimateUserColumnAmount = item.Amount;

                    newItem.SelectedType = item.ValueIsCalculated ? availableCalculationTypes[0] : availableCalculationTypes[1];
                }

                estimateUserColumnDisplayList.Add(newItem);
            }

            // All rows are swapped in with one range replacement.
            CostLineDisplayModel.MarkupMarginAndTaxDisplayList.ReplaceRange(estimateUserColumnDisplayList);
        }

        private ObservableRangeCollection<SelectableItemDisplayModel> GetAvailableCalculationTypes()
        {
            ObservableRangeCollection<SelectableItemDisplayModel> availableCalculationTypeList = new ObservableRangeCollection<SelectableItemDisplayModel>();

            availableCalculationTypeList.Add(new SelectableItemDisplayModel
            {
                Description = GetTranslation("Rate") + " (%)",
                TypeId = (int)CalculationType.Percentage
            });
            // The Fixed label carries the project currency symbol read from the helper at build
            // time.
            availableCalculationTypeList.Add(new SelectableItemDisplayModel
            {
                Description = GetTranslation("Fixed") + $" ({_currentProjectHelper.ProjectCurrencySymbol})",
                TypeId = (int)CalculationType.Fixed
            });

            return availableCalculationTypeList;
        }

        /// <summary>
        /// There is nothing to clear here; the form is rebuilt from the transfer on each fresh
        /// load.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is removed here; the transfer is marked Delete and handed to the selection page
        /// model, which receives it before this page pops.
        /// </summary>
        private async Task DeleteCostLineAsync()
        {
            _dataTransfer.LineItemState = SpecAndSelectionLineItemState.Delete;
            
            NavigationHelper.SendDataToModel<IAddEditSpecAndSelectionCostLinePageViewModel, IAddEditSelectionPageViewModel>(_dataTransfer);
            await NavigationHelper.PopAsync(Navigation);
        }

        private async Task NavigateToAccountingSettingsPageAsync()
        {
            // The current accounting code is passed as the preselected item, and
            // UpdateSelectedAccountingCode is handed over as the callback for the user's choice.
            AccountSettingsDataTransfer dataTransfer = new AccountSettingsDataTransfer
            {
                Type = AccountingSettingsType.AccountingCodes,
                GetSelectedItemMethod = UpdateSelectedAccountingCode,
                ItemDisplay = CostLineDisplayModel.AccountingCodeDisplayModel
            };

            await NavigationHelper.NavigateAsync<IAccountSettingsPageViewModel>(Navigation, dataTransfer);
        }

        private async Task SaveCostLineAsync()
        {
            // Obtain and validate data
            SpecAndSelectionCostLine costLineToSave = CostLineDisplayModel.GetSpecAndSelectionCostLineToSave();

            // Check description
            bool isValidCostLine = await ValidateCostLineAsync(costLineToSave);

            // On invalid input the alert has already been shown, and the page stays open.
            if (!isValidCostLine)
                return;

            // Only the estimate id comes from outside the form; everything else is read from the
            // display model.
            costLineToSave.EstimateId = _estimateResponse.EstimateId;
            _dataTransfer.CostLineToSave = costLineToSave;

            // The data is sent before popping, so the selection page model already has the saved
            // line when it reappears.
            NavigationHelper.SendDataToModel<IAddEditSpecAndSelectionCostLinePageViewModel, IAddEditSelectionPageViewModel>(_dataTransfer);
            await NavigationHelper.PopAsync(Navigation);
            await Task.CompletedTask;
        }

        private async Task<bool> ValidateCostLineAsync(SpecAndSelectionCostLine costLineToSave)
        {
            // Every failing rule adds its code, so a single alert can report several problems at
            // once.
            List<int> listOfValidationErrors = new List<int>();

            if (costLineToSave.Description.IsBlank())
                listOfValidationErrors.Add(Constants.PresentationConstants.ErrorCodes.EstimatingLineDescriptionRequired);

            // A CostCodeOId of -1 is treated as no accounting code being chosen.
            if (costLineToSave.CostCodeOId == -1)
                listOfValidationErrors.Add(Constants.PresentationConstants.ErrorCodes.EstimatingCostCodeRequired);

            // The estimate will not accept or show the new sales price until the values in the columns that are marked as markup or margin
            // add up to between 0% and 99%, inclusive. If markup and margin do not add up to within that range.
            bool hasValidCumulativeMultiplierForMargins = costLineToSave.EstimateUserColumnList
                .Where(x => x.CalculationType == MarkupMarginType.Percentage && x.ValueIsCalculated)?
                .Sum(x => x.Multiplier) <= 0.99m;

            // Only calculated percentage columns count. For example, 0.40 + 0.50 = 0.90 passes,
            // while 0.60 + 0.45 = 1.05 fails; no such columns gives a sum of 0, which passes.
            if (!hasValidCumulativeMultiplierForMargins)
                listOfValidationErrors.Add(Constants.PresentationConstants.ErrorCodes.EstimatingCombinedSellPriceMarkupMultipliersCannotExceed99Percent);

            // Columns whose amount exceeds 9,999,999.99 are collected by charge name, so the
            // message can list them.
            List<string> inValidTotalEstimateUserColumnAmounts = costLineToSave.EstimateUserColumnList.FindAll(x => x.Amount > 9999999.99m).Select(x => x.ChargeName).ToList();

            if (inValidTotalEstimateUserColumnAmounts.Any())
                listOfValidationErrors.Add(Constants.PresentationConstants.ErrorCodes.EstimatingMarkupValueCannotExceed7Point2Digits);

            string messagePrefix = GetTranslation("SaveSpecsAndSelsCostLineValidationMessageBodyPrefix");

            // The message is built even when the list is empty, but it is shown only when there
            // are errors.
            ValidationErrorModel validationModel = _validationHelper.GetSpecsAndSelectionCostLineErrorMessage(
                listOfValidationErrors, messagePrefix, inValidTotalEstimateUserColumnAmounts);

            if (listOfValidationErrors.Any())
            {
                // iOS uses the custom alert helper, and every other platform uses the base
                // DisplayMessage; both are awaited before returning false.
                if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.iOS)
                {
                    await _customAlertHelper.DisplayCustomAlertAsync(CustomAlertTextAlignType.Auto, validationModel.Title, validationModel.Content, GetTranslation("Ok"));
                }
                else
                {
                    await DisplayMessage(validationModel.Title, validationModel.Content, GetTranslation("Ok"));
                }

                return false;
            }

            return true;
        }

        private void UpdateSelectedAccountingCode(AccountSettingsDataTransfer receivedData)
        {
            // Invoked by the account settings page with the chosen item; it replaces the line's
            // accounting code, and that value becomes the CostCodeOId checked on save.
            CostLineDisplayModel.AccountingCodeDisplayModel = receivedData.ItemDisplay;
        }

        #endregion
    }
}
