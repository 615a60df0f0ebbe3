/*
 * Builds a new selection item that has one option and a list of cost lines, saves it, and returns
 * the result to the change order page as a change order line item. Loading fetches the project's
 * estimate info and then rebuilds the item and option being edited. The category is picked on a
 * generic list page that calls back into the search, conversion and selection methods here. Cost
 * lines are added, edited or deleted on a separate page, and its results come back through
 * ReceiveData. Several property setters write directly into the item and option objects, so
 * ResetUIAndSelectionToSave must create those objects before any of these setters run.
 */
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    public class AddEditSelectionPageViewModel : NavigatingViewModel, IAddEditSelectionPageViewModel
    {

        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly ISpecsAndSelectionsServiceRepository _specsAndSelectionsServiceRepository;
        private readonly IFinancialServiceRepository _financialServiceRepository;
        private readonly ISpecsAndSelectionsService _specsAndSelectionsService;

        private string _totalPriceLabelText;
        public string TotalPriceLabelText { get => _totalPriceLabelText; set { _totalPriceLabelText = value; OnPropertyChanged(); } }


        private string _projectCurrencySymbol;
        public string ProjectCurrencySymbol { get => _projectCurrencySymbol; set { _projectCurrencySymbol = value; OnPropertyChanged(); } }

        private string _description;
        /// <summary>
        /// Also copies the text into the option's Description. _selectionOptionToSave must already
        /// exist, which is true only after ResetUIAndSelectionToSave has run.
        /// </summary>
        public string Description { get => _description; set { _description = value; OnPropertyChanged(); _selectionOptionToSave.Description = value; } }

        private string _category;
        public string Category { get => _category; set { _category = value; OnPropertyChanged(); } }

        private string _selectionName;
        /// <summary>
        /// Also copies the value into the item's Name, which ValidateSelectionAsync checks for
        /// blank.
        /// </summary>
        public string SelectionName { get => _selectionName; set { _selectionName = value; OnPropertyChanged(); _selectionItemToSave.Name = value; } }

        private decimal _totalAmount;
        /// <summary>
        /// Also writes the option's Price. UpdateCostLineDisplayListAndTotalAmount assigns the sum
        /// of the cost lines here, so the price that gets saved follows that sum.
        /// </summary>
        public decimal TotalAmount { get => _totalAmount; set { _totalAmount = value; OnPropertyChanged(); _selectionOptionToSave.Price = value; } }

        /// <summary>
        /// -1 means no category has been picked. This value only marks the current choice in the
        /// category list; validation checks the item's CategoryId instead.
        /// </summary>
        private int _selectedCategory;

        /// <summary>
        /// The option created at reset is added to this item's SelectionOptionList, so later
        /// changes made through _selectionOptionToSave are part of what gets saved with the item.
        /// </summary>
        private Core.Entities.Requests.Projects.SpecsAndSelections.EstimateSpecAndSelectionItem _selectionItemToSave;
        private Core.Entities.Requests.Projects.SpecsAndSelections.EstimateSelectionOption _selectionOptionToSave;
        public ICommand NavigateToCategorySelectionPage { get; }
        public ICommand NavigateToAddEditSpecAndSelectionCostLinePage { get; }

        private ObservableRangeCollection<DefaultTwoRowAmountDisplayModel> _costLineDisplayList;
        public ObservableRangeCollection<DefaultTwoRowAmountDisplayModel> CostLineDisplayList
        {
            get => _costLineDisplayList;
            set
            {
                _costLineDisplayList = value;
                OnPropertyChanged();
            }
        }
        public ICommand SaveSelection { get; }

        private readonly IValidationHelper _validationHelper;
        private bool _isBudgetTrackingOn;
        public bool IsBudgetTrackingOn { get => _isBudgetTrackingOn; set { _isBudgetTrackingOn = value; OnPropertyChanged(); } }

        private readonly ICustomAlertHelper _customAlertHelper;
        private ProjectEstimateInfoResponse _projectEstimateInfoResponse;

        public AddEditSelectionPageViewModel(
            ISpecsAndSelectionsService specsAndSelectionsService,
            IFinancialServiceRepository financialServiceRepository,
            IValidationHelper validationHelper,
            ICustomAlertHelper customAlertHelper,
            ISpecsAndSelectionsServiceRepository specsAndSelectionsServiceRepository,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper
            ) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _specsAndSelectionsService = specsAndSelectionsService;
            _financialServiceRepository = financialServiceRepository;
            _customAlertHelper = customAlertHelper;
            _validationHelper = validationHelper;
            _specsAndSelectionsServiceRepository = specsAndSelectionsServiceRepository;

            // Load passes the configured refresh window to GetProjectEstimateInfo. Retry passes 1
            // instead.
            Load = BaseCommand.FromTask(() => LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(() => LoadDataAsync(1));
            _currentProjectHelper = currentProjectHelper;
            NavigateToCategorySelectionPage = BaseCommand.FromTask(NavigateToCategorySelectionPageAsync);
            CostLineDisplayList = new ObservableRangeCollection<DefaultTwoRowAmountDisplayModel>();
            NavigateToAddEditSpecAndSelectionCostLinePage = BaseCommand.FromTask<DefaultTwoRowAmountDisplayModel>(NavigateToAddEditSpecAndSelectionCostLinePageAsync);
            SaveSelection = BaseCommand.FromTask(SaveSelectionAsync);
        }
        /// <summary>
        /// A null display model means the user is adding a new cost line. Otherwise the matching
        /// line is found by TemporaryGuid and opened for editing; if no line matches,
        /// CostLineToSave is null.
        /// </summary>
        private async Task NavigateToAddEditSpecAndSelectionCostLinePageAsync(DefaultTwoRowAmountDisplayModel displayModel)
        {
            if (displayModel == null)
            {
                await NavigateToAddSpecAndSelectionCostLinePageAsync();
                return;
            }
            var dataTransfer = new AddEditSpecAndSelectionCostLineDataTransfer
            {
                LineItemState = SpecAndSelectionLineItemState.Edit,
                CostLineToSave = _selectionOptionToSave.CostLines.FirstOrDefault(x => x.TemporaryGuid.Equals(displayModel.TemporaryGuid))
            };
            await NavigationHelper.NavigateAsync<IAddEditSpecAndSelectionCostLinePageViewModel>(Navigation, dataTransfer);
        }
        /// <summary>
        /// LoadDataInternalAsync catches its own exceptions, so these flags are always restored
        /// even when loading fails.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            LoadCompleted = false; IsBusy = true;
            await LoadDataInternalAsync(secondsToRefresh);
            LoadCompleted = true; IsBusy = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// After a successful load, BlockExecutingAppearingCommand is set to true. This stops a
        /// return from the category or cost line page from wiping the form. On an exception the
        /// flag stays false, so the next load tries again.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            if (BlockExecutingAppearingCommand) return;
            try
            {
                // The EstimateId from this response is stamped onto the new item and option in
                // ResetUIAndSelectionToSave, so the response must be loaded first.
                _projectEstimateInfoResponse = await _financialServiceRepository.GetProjectEstimateInfo(_currentProjectHelper.ProjectId, secondsToRefresh);
                IsBudgetTrackingOn = _projectEstimateInfoResponse.UsesCostCodes;
                ProjectCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
                ResetUIAndSelectionToSave();

                BlockExecutingAppearingCommand = true;
                ShowErrorScreen = false;
                await Task.CompletedTask;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// Nothing needs clearing here; all form state is rebuilt in ResetUIAndSelectionToSave.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }
        /// <summary>
        /// The list page receives delegates instead of data. It fetches through ServiceCallMethod,
        /// passing through its int argument, then filters with GetSearchedCategories, converts with
        /// GetCategoryDisplayModelList, and reports the user's pick to UpdateSelectedCategory.
        /// </summary>
        private async Task NavigateToCategorySelectionPageAsync()
        {
            var dataTransfer = new DefaultOneRowDisplayListPageDataTransfer
            {
                SearchMethod = GetSearchedCategories,
                ServiceCallMethod = async (int u) => await _specsAndSelectionsServiceRepository.GetProjectSpecsAndSelectionCategories(_currentProjectHelper.ProjectId, u),
                DisplayModelConversionMethod = GetCategoryDisplayModelList,
                IsSearchEnabled = true,
                PageTitle = GetTranslation("Select_Category"),
                GetSelectedItemMethod = UpdateSelectedCategory,
                ShouldPopOutAfterSelect = true,
            };
            await NavigationHelper.NavigateAsync<IDefaultOneRowDisplayListPageViewModel>(Navigation, dataTransfer);
        }

        /// <summary>
        /// If the response is not a category list, nothing changes. If the id is not in the list,
        /// Category becomes null, but CategoryId and _selectedCategory are still set.
        /// </summary>
        private void UpdateSelectedCategory(int selectedCategory, object originalResponseList)
        {
            if (!(originalResponseList is List<SpecAndSelectionCategory> categoryList)) return;
            Category = categoryList.FirstOrDefault(x => x.ItemId.Equals(selectedCategory))?.Name;
            _selectionItemToSave.CategoryId = selectedCategory;
            _selectedCategory = selectedCategory;
        }


        /// <summary>
        /// Any response other than a category list gives an empty list. Otherwise categories are
        /// sorted by name, and the one matching _selectedCategory is flagged as selected.
        /// </summary>
        private List<SelectableItemDisplayModel> GetCategoryDisplayModelList(object response)
        {
            var resultList = new List<SelectableItemDisplayModel>();

            if (!(response is List<SpecAndSelectionCategory> responseSourceList)) return resultList;
            responseSourceList = responseSourceList.OrderBy(x => x.Name).ToList();
            resultList = responseSourceList.Select(category => category.GetCategoryDisplayModel(_selectedCategory == category.ItemId)).ToList();
            return resultList;
        }

        /// <summary>
        /// Matching is a case-insensitive substring test; for example, "tile" matches "Floor
        /// Tiles". An input that is not a category list throws, so the caller must pass the list
        /// from ServiceCallMethod.
        /// </summary>
        private object GetSearchedCategories(object originalResponse, string searchBarText)
        {
            var completeList = originalResponse as List<SpecAndSelectionCategory>;
            if (completeList == null)
            {
                throw new Exception("GetSearchedCategories Needs Category List Type");
            }
            searchBarText = searchBarText.ToLowerInvariant();
            return completeList.Where(x => x.Name.ToLowerInvariant().Contains(searchBarText)).ToList();
        }
        private async Task NavigateToAddSpecAndSelectionCostLinePageAsync()
        {
            var dataTransfer = new AddEditSpecAndSelectionCostLineDataTransfer
            {
                LineItemState = SpecAndSelectionLineItemState.Add
            };
            await NavigationHelper.NavigateAsync<IAddEditSpecAndSelectionCostLinePageViewModel>(Navigation, dataTransfer);
        }
        /// <summary>
        /// Any incoming navigation data, whatever its value, clears the block flag, so the next
        /// load rebuilds a fresh item and option.
        /// </summary>
        public override object TransferredData { set => BlockExecutingAppearingCommand = false; }

        /// <summary>
        /// Only results sent by the cost line page are handled; T identifies the sending view
        /// model.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IAddEditSpecAndSelectionCostLinePageViewModel) && dataToReceive is AddEditSpecAndSelectionCostLineDataTransfer dataTransfer)
            {
                UpdateCostLineDisplayListAndTotalAmount(dataTransfer);
            }
        }

        /// <summary>
        /// Both objects are created before any property is set, because the setters below write
        /// into them. The option starts as option number 1, marked as selected, and is linked into
        /// the item.
        /// </summary>
        private void ResetUIAndSelectionToSave()
        {
            _selectionItemToSave = new Core.Entities.Requests.Projects.SpecsAndSelections.EstimateSpecAndSelectionItem
            {
                EstimateId = _projectEstimateInfoResponse.EstimateId,
                IsMandatory = true
            };
            _selectionOptionToSave = new Core.Entities.Requests.Projects.SpecsAndSelections.EstimateSelectionOption
            {
                EstimateId = _projectEstimateInfoResponse.EstimateId,
                OptionNumber = 1,
                IsSelected = true
            };
            _selectionItemToSave.SelectionOptionList.Add(_selectionOptionToSave);

            // The ContingencyAndAllowance financial structure labels the total "RevisedBudget";
            // every other structure uses "Client_Price".
            TotalPriceLabelText = _currentProjectHelper.FinancialStructure == ProjectFinancialStructure.ContingencyAndAllowance
            ? GetTranslation("RevisedBudget")
            : GetTranslation("Client_Price");

            TotalAmount = decimal.Zero;
            _selectedCategory = -1;
            CostLineDisplayList = new ObservableRangeCollection<DefaultTwoRowAmountDisplayModel>();
            // In this chained assignment, Category is set first and the same empty string then
            // flows into SelectionName and Description. This also clears the item's Name and the
            // option's Description.
            Description = SelectionName = Category = string.Empty;
        }
        /// <summary>
        /// Add gives the new line a fresh TemporaryGuid, which later edits and deletes use to find
        /// it. Edit expects that guid to be present: if it is missing, FindIndex returns -1 and the
        /// indexer throws. Delete removes every line that carries the guid.
        /// </summary>
        private void UpdateCostLineDisplayListAndTotalAmount(AddEditSpecAndSelectionCostLineDataTransfer dataTransfer)
        {
            switch (dataTransfer.LineItemState)
            {
                case SpecAndSelectionLineItemState.Add:
                    dataTransfer.CostLineToSave.TemporaryGuid = Guid.NewGuid();
                    _selectionOptionToSave.CostLines.Add(dataTransfer.CostLineToSave);
                    break;
                case SpecAndSelectionLineItemState.Edit:
                    var indexToReplace = _selectionOptionToSave.CostLines.FindIndex(x => x.TemporaryGuid.Equals(dataTransfer.CostLineToSave.TemporaryGuid));
                    _selectionOptionToSave.CostLines[indexToReplace] = dataTransfer.CostLineToSave;
                    break;
                case SpecAndSelectionLineItemState.Delete:
                    _selectionOptionToSave.CostLines.RemoveAll(x => x.TemporaryGuid.Equals(dataTransfer.CostLineToSave.TemporaryGuid));
                    break;
            }

            // The display list is rebuilt from the cost lines as a new collection rather than
            // updated in place.
            CostLineDisplayList = new ObservableRangeCollection<DefaultTwoRowAmountDisplayModel>(_selectionOptionToSave.CostLines.Select(x => x.GetCostLineDisplayModel(_currentProjectHelper.ProjectCurrencySymbol)));

            // For example, lines with sell prices 100 and 250.50 give 350.50, which the
            // TotalAmount setter also stores as the option price.
            TotalAmount = _selectionOptionToSave.CostLines.Sum(x => x.SellPrice);
        }

        /// <summary>
        /// Validation runs before the busy flags are set, so a validation alert is shown without
        /// the busy state.
        /// </summary>
        private async Task SaveSelectionAsync()
        {
            var isValidSelection = await ValidateSelectionAsync();
            if (!isValidSelection) return;
            // Cost lines are numbered in their current list order before the item is sent.
            AssignDisplayOrderToLineItems();
            try
            {
                IsBusy = true;
                LoadCompleted = false;

                var result = await _specsAndSelectionsService.UpdateSelectionItemForChangeOrder(_currentProjectHelper.ProjectId, _selectionItemToSave);
                if (!result.ValidationError)
                {
                    // The new line item has id -1 and Allowance 0, and its Difference equals the
                    // price. It points to the saved selection through result.ItemId.
                    var changeOrderLineItemToSend = new Core.Entities.Responses.Projects.ChangeOrders.ChangeOrderLineItem
                    {
                        ChangeOrderLineItemId = -1,
                        SelectionItemOId = result.ItemId,
                        Name = _selectionItemToSave.Name,
                        Choice = _selectionOptionToSave.Description,
                        Allowance = 0,
                        Price = _selectionOptionToSave.Price,
                        Category = Category,
                        Difference = _selectionOptionToSave.Price,
                        TemporaryGuid = Guid.NewGuid(),
                        SelectionItemSourceType = SelectionItemSourceType.SpecsAndSelections
                    };
                    LogEvent("NewSelectionCreatedForChangeOrder");
                    // The line item is sent to the change order page before popping back to it, so
                    // that page has the data when it reappears.
                    NavigationHelper.SendDataToModel<IAddEditSelectionPageViewModel, Interfaces.MainTabs.Projects.ChangeOrders.IAddEditChangeOrderPageViewModel>(changeOrderLineItemToSend);
                    await NavigationHelper.PopToAsync<Interfaces.MainTabs.Projects.ChangeOrders.IAddEditChangeOrderPageViewModel>(Navigation);
                }
                else
                {
                    var errorModel = _validationHelper.GetSpecsAndSelectionSaveErrorMessage(result.ValidationErrorList.ToList());
                    // For this error code, the user chooses between keeping the current input and
                    // discarding it. A false answer rebuilds a blank item and option through
                    // ResetUIAndSelectionToSave.
                    if (result.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.EstimatingColumnConfigChangedWhileEditingEstimate))
                    {
                        var shouldWaitBeforeDiscardingChanged = await ConfirmAsync(errorModel.Title, errorModel.Content, GetTranslation("WaitLetMeWriteDown"), GetTranslation("DiscardChangedNow"));
                        if (!shouldWaitBeforeDiscardingChanged)
                        {
                            ResetUIAndSelectionToSave();
                        }
                    }
                    else
                    {
                        await DisplayMessage(errorModel.Title, errorModel.Content, GetTranslation("Ok"));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown by the service call are turned into a titled message; the
                // finally block then restores the busy flags.
                var errorModel = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(errorModel.Title, errorModel.Content, GetTranslation("Ok"));
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
            await Task.CompletedTask;


        }
        private void AssignDisplayOrderToLineItems()
        {
            int displayOrder = 0;
            foreach (var selectionCostLine in _selectionOptionToSave.CostLines)
            {
                selectionCostLine.DisplayOrder = displayOrder;
                displayOrder++;
            }
        }
        /// <summary>
        /// All failing checks are collected before anything is shown, so one alert can report a
        /// blank name, a missing category and a blank description together. An empty list returns
        /// true without showing anything.
        /// </summary>
        private async Task<bool> ValidateSelectionAsync()
        {
            var validationErrorCodes = new List<int>();
            if (StringExtensions.IsBlank(_selectionItemToSave.Name))
            {
                validationErrorCodes.Add(Constants.PresentationConstants.ErrorCodes.EstimatingSelectionNameCannotBeBlank);
            }
            if (_selectionItemToSave.CategoryId == -1)
            {
                validationErrorCodes.Add(Constants.PresentationConstants.ErrorCodes.EstimatingSelectionCategoryCannotBeBlank);
            }
            if (StringExtensions.IsBlank(_selectionOptionToSave.Description))
            {
                validationErrorCodes.Add(Constants.PresentationConstants.ErrorCodes.EstimatingPredefinedOptionDescriptionCannotBeBlank);
            }


            if (!validationErrorCodes.Any()) return true;
            var validationModel = _validationHelper.GetSpecsAndSelectionSaveErrorMessage(validationErrorCodes);
            // Adhoc builds show the errors in the custom alert; every other build uses the
            // standard message dialog.
            if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.Adhoc)
            {
                await _customAlertHelper.DisplayCustomAlertAsync(CustomAlertTextAlignType.None, validationModel.Title, validationModel.Content, GetTranslation("Ok"));
            }
            else
            {
                await DisplayMessage(validationModel.Title, validationModel.Content, GetTranslation("Ok"));
            }
            return false;
        }

        /// <summary>
        /// Explicit implementation that forwards the interface's IsBusy to the base class property,
        /// so both views share one flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }



    }
}
