/*
 * Shows one budget line of a project's financials and lets a user mark it complete. The caller
 * hands in a ProjectBudgetDetailsDataTransfer through TransferredData, which fixes the selected
 * budget item. The Load or Retry command then clears the display properties and copies amounts,
 * notes and flags from that item, so TransferredData has to be set before loading. The
 * completeness toggle edits the same item in place and saves it through the financials service. On
 * success it tells the financials landing page model and pops back; on failure it puts the old
 * value back. From this page a user can also open the actuals page, or the more-details page,
 * which receives the same item instance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public class BudgetDetailsPageViewModel : NavigatingViewModel, IBudgetDetailsPageViewModel
    {
        #region Fields

        private decimal _actualAmount;

        private bool _canNavigateToBudgetActuals;

        private bool _canToggleCompleteSwitch;

        private string _clientVisibilityImageSource;

        private decimal _committedAmount;

        private decimal _costToComplete;

        private decimal _differenceAmount;

        private bool _isComplete;

        private bool _isMoreDetailsCellVisible;

        private bool _isNotesSectionVisible;

        private bool _isNotesVisibleToClient;

        private string _notes;

        private decimal _originalBudget;

        private string _pageTitle;

        private string _percentOfTotal;

        private IPermissionsHelper _permissionsHelper;

        private decimal _pricePerSqft;

        private string _pricePerSqftLabelText;

        private decimal _projectedTotalAmount;

        private IProjectFinancialsHelper _projectFinancialsHelper;

        private IProjectFinancialsService _projectFinancialsService;

        private decimal _revisedBudget;

        /// <summary>
        /// The budget item from the transfer, shared by reference with the more-details page and
        /// edited in place by the completeness toggle; ClearModelData does not clear it, so it
        /// stays until new data is transferred.
        /// </summary>
        private AccountingCodeBudgetLineItem _selectedBudget;

        /// <summary>
        /// Kept only for its square-unit text, read when the labels are built; ClearModelData sets
        /// it to null, so a load without newly transferred data fails and shows the error screen.
        /// </summary>
        private ProjectBudgetDetailsDataTransfer _transferData;

        private string _userCurrencySymbol;

        #endregion Fields

        #region Constructors

        public BudgetDetailsPageViewModel (IPermissionsHelper permissionsHelper, IProjectFinancialsHelper projectFinancialsHelper, IProjectFinancialsService projectFinancialsService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
                : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _projectFinancialsHelper = projectFinancialsHelper;
            _projectFinancialsService = projectFinancialsService;
            _permissionsHelper = permissionsHelper;

            // Load and Retry run the same load, so a retry after the error screen rebuilds every
            // value from the selected budget.
            Load = BaseCommand.FromTask(LoadDataAsync);
            Retry = BaseCommand.FromTask(LoadDataAsync);
            // The toggle command ignores its parameter and reads the bound IsComplete instead.
            ToggleBudgetCompleteness = BaseCommand.FromTask(_ => ToggleBudgetCompleteAsync());
            PopOutWhenViewFinancialsPermissionDenied = BaseCommand.FromTask(PopOutWhenViewFinancialsPermissionDeniedAsync);
            NavigateToBudgetActuals = BaseCommand.FromTask(NavigateToBudgetActualsAsync);
            NavigateToMoreDetailsPage = BaseCommand.FromTask(NavigateToMoreDetailsPageAsync);
        }

        #endregion Constructors

        #region Properties

        public override object TransferredData
        {
            set
            {
                // A value of any other type, including null, leaves the earlier state untouched.
                var transferData = value as ProjectBudgetDetailsDataTransfer;

                if (transferData is null)
                {
                    return;
                }

                _transferData = transferData;

                _selectedBudget = transferData.SelectedBudget;
                // These two are set here and not in the load because ResetUIAsync leaves them
                // alone; IsComplete must match the item so the toggle command sees no change until
                // the page value differs.
                IsComplete = _selectedBudget.IsComplete;
                CanNavigateToBudgetActuals = _selectedBudget.HasActualDetails;
            }
        }

        public decimal ActualAmount
        {
            get { return _actualAmount; }
            set
            {
                _actualAmount = value;
                OnPropertyChanged(nameof(ActualAmount));
            }
        }

        public bool CanNavigateToBudgetActuals
        {
            get { return _canNavigateToBudgetActuals; }
            set
            {
                _canNavigateToBudgetActuals = value;
                OnPropertyChanged(nameof(CanNavigateToBudgetActuals));
            }
        }

        public bool CanToggleCompleteSwitch
        {
            get { return _canToggleCompleteSwitch; }
            set
            {
                _canToggleCompleteSwitch = value;
                OnPropertyChanged(nameof(CanToggleCompleteSwitch));
            }
        }

        public string ClientVisibilityImageSource
        {
            get { return _clientVisibilityImageSource; }
            set
            {
                _clientVisibilityImageSource = value;
                OnPropertyChanged(nameof(ClientVisibilityImageSource));
            }
        }

        public decimal CommittedAmount
        {
            get { return _committedAmount; }
            set
            {
                _committedAmount = value;
                OnPropertyChanged(nameof(CommittedAmount));
            }
        }

        public decimal CostToComplete
        {
            get { return _costToComplete; }
            set
            {
                _costToComplete = value;
                OnPropertyChanged(nameof(CostToComplete));
            }
        }

        public decimal DifferenceAmount
        {
            get { return _differenceAmount; }
            set
            {
                _differenceAmount = value;
                OnPropertyChanged(nameof(DifferenceAmount));
            }
        }

        /// <summary>
        /// ToggleBudgetCompleteAsync compares this with the item's own IsComplete to decide whether
        /// a save is needed.
        /// </summary>
        public bool IsComplete
        {
            get { return _isComplete; }
            set
            {
                _isComplete = value;
                OnPropertyChanged(nameof(IsComplete));
            }
        }

        public bool IsMoreDetailsCellVisible
        {
            get { return _isMoreDetailsCellVisible; }
            set
            {
                _isMoreDetailsCellVisible = value;
                OnPropertyChanged(nameof(IsMoreDetailsCellVisible));
            }
        }

        public bool IsNotesSectionVisible
        {
            get { return _isNotesSectionVisible; }
            set
            {
                _isNotesSectionVisible = value;
                OnPropertyChanged(nameof(IsNotesSectionVisible));
            }
        }

        public bool IsNotesVisibleToClient
        {
            get { return _isNotesVisibleToClient; }
            set
            {
                _isNotesVisibleToClient = value;
                OnPropertyChanged(nameof(IsNotesVisibleToClient));
            }
        }

        public ICommand NavigateToBudgetActuals { get; }

        public ICommand NavigateToMoreDetailsPage { get; }

        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                OnPropertyChanged(nameof(Notes));
            }
        }

        public decimal OriginalBudget
        {
            get { return _originalBudget; }
            set
            {
                _originalBudget = value;
                OnPropertyChanged(nameof(OriginalBudget));
            }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public string PercentOfTotal
        {
            get { return _percentOfTotal; }
            set
            {
                _percentOfTotal = value;
                OnPropertyChanged(nameof(PercentOfTotal));
            }
        }

        public ICommand PopOutWhenViewFinancialsPermissionDenied { get; }

        public decimal PricePerSqft
        {
            get { return _pricePerSqft; }
            set
            {
                _pricePerSqft = value;
                OnPropertyChanged(nameof(PricePerSqft));
            }
        }

        public string PricePerSqftLabelText
        {
            get { return _pricePerSqftLabelText; }
            set
            {
                _pricePerSqftLabelText = value;
                OnPropertyChanged(nameof(PricePerSqftLabelText));
            }
        }

        public decimal ProjectedTotalAmount
        {
            get { return _projectedTotalAmount; }
            set
            {
                _projectedTotalAmount = value;
                OnPropertyChanged(nameof(ProjectedTotalAmount));
            }
        }

        public decimal RevisedBudget
        {
            get { return _revisedBudget; }
            set
            {
                _revisedBudget = value;
                OnPropertyChanged(nameof(RevisedBudget));
            }
        }

        public ICommand ToggleBudgetCompleteness { get; }

        public string UserCurrencySymbol
        {
            get { return _userCurrencySymbol; }
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Drops the transfer and zeroes or empties the display values, but keeps the selected
        /// budget and the flags that ResetUIAsync does not cover.
        /// </summary>
        protected override Task ClearModelData ()
        {
            _transferData = null;

            return ResetUIAsync();
        }

        /// <summary>
        /// Shows the prepared title and text through the base class dialog.
        /// </summary>
        private async Task DisplayErrorMessage (ValidationErrorModel validationError)
        {
            await DisplayMessage(validationError.Title, validationError.Content);
        }

        /// <summary>
        /// Rebuilds the page in two steps, reset then fill, so no value from an earlier item
        /// survives a partial load. Any exception, such as one from missing transferred data, turns
        /// on the error screen instead of propagating, and IsBusy is cleared in every case.
        /// </summary>
        private async Task LoadDataAsync ()
        {
            try
            {
                LoadCompleted = false;
                IsBusy = true;

                await ResetUIAsync();

                await SetUIElementsAsync();

                LoadCompleted = true;
                ShowErrorScreen = false;
            }
            catch (Exception exc)
            {
                ErrorHappened(exc);
                ShowErrorScreen = true;
            }
            finally
            {
                IsBusy = false;
            }
            await Task.CompletedTask;
        }

        private async Task NavigateToBudgetActualsAsync ()
        {
            // While busy, or for items without actual details, this does nothing, so a tap during
            // a save or load is ignored.
            if (IsBusy || !CanNavigateToBudgetActuals)
            {
                return;
            }

            // The actuals page gets ids and a name only, not the budget item itself.
            var transfer = new BudgetActualsDataTransfer
            {
                ProjectId = _projectFinancialsHelper.CurrentProjectId,
                AccountingCodeId = _selectedBudget.AccountingCodeId,
                AccountingCodeDisplayName = _selectedBudget.DisplayName
            };

            await NavigationHelper.NavigateAsync<IBudgetActualsPageViewModel>(Navigation, transfer);
        }

        private async Task NavigateToMoreDetailsPageAsync ()
        {
            if (IsBusy)
            {
                return;
            }

            // Passes the same item instance, which BudgetMoreDetailsPageViewModel accepts as an
            // AccountingCodeBudgetLineItem.
            await NavigationHelper.NavigateAsync<IBudgetMoreDetailsPageViewModel>(Navigation, _selectedBudget);
        }

        private async Task PopOutWhenViewFinancialsPermissionDeniedAsync ()
        {
            // The value true is sent to the project overview model first, then navigation pops
            // back to that page.
            NavigationHelper.SendDataToModel<IBudgetDetailsPageViewModel, IProjectOverviewPageViewModel>(true);
            await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation);
        }

        /// <summary>
        /// Each chained assignment sets every listed property to the same value, and each property
        /// raises its own change notification; IsComplete, CanNavigateToBudgetActuals,
        /// IsNotesSectionVisible and ClientVisibilityImageSource are not reset here.
        /// </summary>
        private async Task ResetUIAsync ()
        {
            PageTitle = string.Empty;

            OriginalBudget =
            RevisedBudget =
            CommittedAmount = 0m;

            ActualAmount =
            CostToComplete =
            ProjectedTotalAmount = 0m;

            DifferenceAmount =
            PricePerSqft = 0m;

            IsNotesVisibleToClient =
            CanToggleCompleteSwitch =
            IsMoreDetailsCellVisible = false;

            PricePerSqftLabelText =
            Notes =
            PercentOfTotal =
            UserCurrencySymbol = string.Empty;

            await Task.CompletedTask;
        }

        private async Task SetUIElementsAsync ()
        {
            var pricePerString = GetTranslation("PricePer");

            // Set before the amounts, which the view formats with it as they change.
            UserCurrencySymbol = _projectFinancialsHelper.UserCurrencySymbol;
            PageTitle = _selectedBudget.DisplayName;
            OriginalBudget = _selectedBudget.BudgetAmount;
            RevisedBudget = _selectedBudget.RevisedBudgetAmount;
            CommittedAmount = _selectedBudget.CommittedAmount;
            ActualAmount = _selectedBudget.ActualAmount;
            CostToComplete = _selectedBudget.ProjectedCostToCompleteAmount;
            // Only users allowed to edit financials may flip the switch; the permission is read
            // again on each load.
            CanToggleCompleteSwitch = _permissionsHelper.Permissions.CanEditFinancials;
            ProjectedTotalAmount = _selectedBudget.ProjectedTotalAmount;
            DifferenceAmount = _selectedBudget.DifferenceFromRevisedBudgetTotalAmount;
            PricePerSqft = _selectedBudget.PricePerSquareAmount;
            // The translated prefix and the contractor's unit text are joined with no separator
            // added, so any spacing must come from one of them.
            PricePerSqftLabelText = pricePerString + _transferData.ContractorPerSquareUnitText;
            // Formats the item's share as the number followed by a percent sign, e.g. 12.5 gives
            // "12.5%", using the current culture's decimal separator.
            PercentOfTotal = string.Format("{0}%", _selectedBudget.ProjectedPortionOfTotalAmount);
            IsNotesVisibleToClient = _selectedBudget.IsNoteVisibleToClients;
            // Notes show for every user who is not a client contact, while a client contact sees
            // them only when the note is marked visible to clients; e.g. a client contact with a
            // hidden note gets false. This depends on IsNotesVisibleToClient being set on the line
            // above.
            IsNotesSectionVisible = UserInfo.BelroVikUserType != UserType.ClientContact || IsNotesVisibleToClient;
            // The icon name follows the same client visibility flag.
            ClientVisibilityImageSource = IsNotesVisibleToClient ? "ClientsOn.png" : "ClientsOff.png";
            // The more-details cell appears only when the item has at least one budget line to
            // list on that page.
            IsMoreDetailsCellVisible = _selectedBudget.BudgetLineList.Any();
            Notes = _selectedBudget.Note;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Saves a change to the item's completeness. Example: the item is incomplete and the
        /// page's IsComplete becomes true, so the two differ, and the item is set to true and
        /// saved. If the save reports a validation error or throws, the item goes back to false and
        /// the finally block sets IsComplete back to false, so the page shows the stored state
        /// again.
        /// </summary>
        private async Task ToggleBudgetCompleteAsync ()
        {
            // Matching values mean there is nothing to save, so a request is sent only when the
            // page and the item differ.
            if (IsComplete == _selectedBudget.IsComplete)
            {
                return;
            }

            IsBusy = true;

            // Built before the request so both failure paths show the same translated message.
            var validationError = new ValidationErrorModel
            {
                Title = GetTranslation("Oops_Error_Title"),
                Content = GetTranslation("Error_Saving_Budget")
            };

            var isCompleteValueBeforeSaving = _selectedBudget.IsComplete;
            // The item is changed before the request because the service receives the item itself;
            // since the two values differ, negating the old value gives the page's new value.
            _selectedBudget.IsComplete = !isCompleteValueBeforeSaving;
            IsComplete = _selectedBudget.IsComplete;

            try
            {
                var result = await _projectFinancialsService.UpdateBudgetLineItem(_selectedBudget, _projectFinancialsHelper.CurrentProjectId);

                // A validation error returns without navigating, and the finally block still
                // resets IsComplete and IsBusy.
                if (result.ValidationError)
                {
                    _selectedBudget.IsComplete = isCompleteValueBeforeSaving;
                    await DisplayErrorMessage(validationError);
                    return;
                }

                // On success the financials landing page model receives true before this page is
                // popped.
                NavigationHelper.SendDataToModel<IBudgetDetailsPageViewModel, IProjectFinancialsLandingPageViewModel>(true);
                await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception e)
            {
                _selectedBudget.IsComplete = isCompleteValueBeforeSaving;
                ErrorHappened(e);
                // The failure is reported through a dialog while the error screen stays hidden.
                ShowErrorScreen = false;
                await DisplayErrorMessage(validationError);
            }
            finally
            {
                // Syncs the page with whatever the item now holds, and the change notification is
                // raised a second time.
                IsComplete = _selectedBudget.IsComplete;
                OnPropertyChanged(nameof(IsComplete));
                IsBusy = false;
            }
        }

        #endregion Methods
    }
}
