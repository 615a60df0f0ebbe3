/*
 * Shows one budgeted-hour record received through navigation and saves its edited notes back
 * through the budgeted-hours service. TransferredData stores the record and lifts the appearing
 * block. Load and Retry then copy the record's revised, actual and remaining hours, notes and
 * display name into bindable properties. UpdateBudgetHour writes the notes back, sends the record
 * with the current project id and routes on the result. A successful save notifies the
 * budgeted-hours list and pops this page, and an archived-project result returns to the projects
 * page.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Hours;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Resx;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours
{
    public class BudgetedHourDetailsPageViewModel : NavigatingViewModel, IBudgetedHourDetailsPageViewModel
    {
        #region Fields

        private readonly IBudgetedHoursService _budgetedHoursService;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IValidationHelper _validationHelper;
        private decimal _estimatedHours;
        private string _notes;
        private string _pageTitle;
        private decimal _remainingHours;
        private decimal _workedHours;
        /// <summary>
        /// Record received through TransferredData. The display properties are copies of its
        /// values, and only Notes is written back into it before saving.
        /// </summary>
        private BudgetHourDetails _budgetHourDetails;

        #endregion

        #region Constructors

        public BudgetedHourDetailsPageViewModel(IBudgetedHoursService budgetedHoursService, ICurrentProjectHelper currentProjectHelper, 
            IValidationHelper validationHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _budgetedHoursService = budgetedHoursService;
            _currentProjectHelper = currentProjectHelper;
            _validationHelper = validationHelper;

            // Load and Retry run the same refresh, so a retry simply copies the held record into
            // the properties again.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            NavigateToBudgetEstimatedHoursPage = BaseCommand.FromTask(async () => await NavigateToBudgetEstimatedHoursPageAsync());
            UpdateBudgetHour = BaseCommand.FromTask(async () => await UpdateBudgetHourAsync());
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Leaves every field and the held record as they are, so coming back to this page still
        /// has the last record to show.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        #endregion

        #region Properties

        public override object TransferredData
        {
            set
            {
                // Only a BudgetHourDetails is kept; null or another type leaves the previous
                // details in place. New details are loaded on the next appearance.
                var tempData = value as BudgetHourDetails;
                if (tempData is null) return;
                _budgetHourDetails = tempData;
                BlockExecutingAppearingCommand = false;
            }
        }

        public decimal EstimatedHours
        {
            get => _estimatedHours;
            set
            {
                _estimatedHours = value;
                OnPropertyChanged(nameof(EstimatedHours));
            }
        }

        public decimal WorkedHours
        {
            get => _workedHours;
            set
            {
                _workedHours = value;
                OnPropertyChanged(nameof(WorkedHours));
            }
        }

        public decimal RemainingHours
        {
            get => _remainingHours;
            set
            {
                _remainingHours = value;
                OnPropertyChanged(nameof(RemainingHours));
            }
        }

        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;
                OnPropertyChanged(nameof(Notes));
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

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so navigation code and this
        /// view model read and write one busy flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get { return IsBusy; }
            set { IsBusy = value; }
        }

        #endregion

        #region Commands

        public ICommand NavigateToBudgetEstimatedHoursPage { get; }
        public ICommand UpdateBudgetHour { get; }

        /// <summary>
        /// Sets the busy and not-loaded flags around the copy. The inner step catches exceptions
        /// from the copy, so the flags are also reset after a failed copy.
        /// </summary>
        private async Task LoadDataAsync()
        {
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync();

            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task LoadDataInternalAsync()
        {
            try
            {
                // Set while a save runs. The first load after that clears the flag and skips the
                // copy, so the values on screen are not overwritten from the record.
                if (BlockExecutingAppearingCommand)
                {
                    BlockExecutingAppearingCommand = false;
                    return;
                }

                // Revised hours are shown as the estimate and actual hours as worked. If no record
                // has arrived yet, the member access throws and the catch below reports it.
                EstimatedHours = _budgetHourDetails.RevisedHours;
                WorkedHours = _budgetHourDetails.ActualHours;
                RemainingHours = _budgetHourDetails.RemainingHours;
                Notes = _budgetHourDetails.Notes;
                PageTitle = _budgetHourDetails.AccountingCodeDisplayName;

                await Task.CompletedTask;             
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// Copies the edited notes into the held record, sends it with the current project id and
        /// passes the result on for routing. Exceptions are turned into a title and message by the
        /// validation helper, shown, and logged.
        /// </summary>
        private async Task UpdateBudgetHourAsync()
        {
            // Blocks a second save while one is still running, before the finally below could
            // clear the first save's busy state.
            if (IsBusy)
            {
                return;
            }

            try
            {
                // Raised before the service call, so a load that runs during or after the save
                // leaves the screen values untouched.
                BlockExecutingAppearingCommand = true;
                IsBusy = true;
                LoadCompleted = false;
                _budgetHourDetails.Notes = Notes;
                var operationResult = await _budgetedHoursService.UpdateBudgetHourAsync(_budgetHourDetails, _currentProjectHelper.ProjectId);
                await ProcessUpdateBudgetHourResponseAsync(operationResult);
            }
            catch (Exception ex)
            {
                var errorModel = _validationHelper.GetExceptionErrorMessage(ex);
                await DisplayMessage(errorModel.Title, errorModel.Content);
                LogException(ex);
            }
            finally
            {
                // Reset whatever the outcome, including after the result handler has already
                // popped the page.
                IsBusy = false;
                LoadCompleted = true;
            }
        }
         
        /// <summary>
        /// Ignored while a save or load is running and before any record has arrived. Otherwise the
        /// held record is passed to the estimated-hours page.
        /// </summary>
        private async Task NavigateToBudgetEstimatedHoursPageAsync()
        {
            if (IsBusy || _budgetHourDetails is null) return;
            await NavigationHelper.NavigateAsync<IBudgetEstimatedHoursPageViewModel>(Navigation, _budgetHourDetails);
        }

        /// <summary>
        /// Generic failure dialog built from the validation helper's default message, with a
        /// translated OK button.
        /// </summary>
        private async Task DisplayGenericAlertMessageAsync()
        {
            var displayModel = _validationHelper.GetDefaultErrorMessage();
            
            await DisplayMessage(displayModel.Title, displayModel.Content, GetTranslation(nameof(Texts.Ok)));
        }

        /// <summary>
        /// Checks the result in order. A missing result shows the generic alert, and no validation
        /// error counts as success. Otherwise the general error code is checked before the
        /// archived-project code, so a list holding both shows only the generic alert.
        /// </summary>
        private async Task ProcessUpdateBudgetHourResponseAsync(Core.Entities.Responses.OperationResult result)
        {
            if (result is null)
            {
                await DisplayGenericAlertMessageAsync();
            }
            else if(!result.ValidationError)
            {
                LogEvent("BudgetedHourSaved" , "");

                // The budgeted-hours list is sent true before this page is popped.
                NavigationHelper.SendDataToModel<IBudgetedHourDetailsPageViewModel, IBudgetedHoursPageViewModel>(true);
                await NavigationHelper.PopAsync(Navigation, false);
            }
            else if (result.ValidationErrorList.Any(i => i == Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode))
            {
                await DisplayGenericAlertMessageAsync();
            }
            else if (result.ValidationErrorList.Any(i => i == Constants.PresentationConstants.ErrorCodes.ProjectIsArchivedErrorCode))
            {
                var alertMessageTitle = GetTranslation(nameof(Texts.Oops_Error_Title));
                // The message text comes from the resource key made by prefixing the
                // archived-project error code with ErrorCodeBH.
                var alertMessageBody = GetTranslation(string.Format("ErrorCodeBH{0}", Constants.PresentationConstants.ErrorCodes.ProjectIsArchivedErrorCode));
                await DisplayMessage(alertMessageTitle, alertMessageBody, GetTranslation(nameof(Texts.Ok)));

                // The projects page is sent true, then PopToAsync returns the user to it.
                NavigationHelper.SendDataToModel<IBudgetedHourDetailsPageViewModel, IProjectsPageViewModel>(true);
                await NavigationHelper.PopToAsync<IProjectsPageViewModel>(Navigation, false, false);
            }
        }

        #endregion
    }
}
