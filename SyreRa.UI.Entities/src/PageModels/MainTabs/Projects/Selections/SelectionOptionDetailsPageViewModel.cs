/*
 * Page model for one selection option. TransferredData names the selection and the option, and the
 * Load or Retry command reads the project's selection basic info and the selection's details, then
 * builds one display model for the option. MakeSelection and ClearSelection send a change through
 * UpdateChoiceAsync, which shows the updating state, reports rejections and rebuilds the display
 * model from the returned selection. ClearModelData drops everything, so a new transfer is needed
 * before anything loads again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    /// <summary>
    /// One option of a selection: its prices, cost lines and description, and the actions to
    /// choose it (or decline, for the declined option) and to clear the choice.
    /// </summary>
    public class SelectionOptionDetailsPageViewModel : NavigatingViewModel, ISelectionOptionDetailsPageViewModel
    {
        #region Fields

        private readonly ISpecsAndSelectionsRepository _specsAndSelectionsRepository;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IValidationHelper _validationHelper;

        /// <summary>
        /// This is set only by TransferredData; while it is null, loading does nothing.
        /// </summary>
        private SelectionOptionDetailsPageDataTransfer _dataTransfer;
        private EstimateSpecAndSelectionItem _selectionItem;
        private SelectionItemBasicInfoListResponse _selectionListBasicInfo;
        private string _pageTitle;
        private string _pageSubTitle;
        private string _projectCurrency;
        private bool _isChoiceUpdatingStateVisible;
        private bool _isChoiceUpdatingActivityIndicatorVisible;
        private bool _isFileUploadToolbarVisible;
        private SelectionOptionDetailsDisplayModel _selectionOptionDetailsDisplayModel;

        #endregion

        #region Constructors

        public SelectionOptionDetailsPageViewModel(ISpecsAndSelectionsRepository specsAndSelectionsRepository,
            ICurrentProjectHelper currentProjectHelper,
            IValidationHelper validationHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _specsAndSelectionsRepository = specsAndSelectionsRepository;
            _currentProjectHelper = currentProjectHelper;
            _validationHelper = validationHelper;

            // Load may use stored data, while Retry always asks the server.
            Load = BaseCommand.FromTask(() => LoadDataAsync(false));
            Retry = BaseCommand.FromTask(() => LoadDataAsync(true));
            MakeSelection = BaseCommand.FromTask(MakeSelectionAsync);
            ClearSelection = BaseCommand.FromTask(ClearSelectionAsync);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only a SelectionOptionDetailsPageDataTransfer is taken; other values are ignored.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                // A null value or a value of another type is ignored, and the previous transfer
                // stays in place.
                if (!(value is SelectionOptionDetailsPageDataTransfer dataTransfer))
                    return;

                _dataTransfer = dataTransfer;
                PageTitle = dataTransfer.SelectionName;
                PageSubTitle = _currentProjectHelper.ProjectName;
            }
        }

        /// <inheritdoc />
        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        /// <inheritdoc />
        public string PageSubTitle
        {
            get => _pageSubTitle;
            set => SetProperty(ref _pageSubTitle, value);
        }

        /// <inheritdoc />
        public string ProjectCurrency
        {
            get => _projectCurrency;
            set => SetProperty(ref _projectCurrency, value);
        }

        /// <inheritdoc />
        public ICommand MakeSelection { get; }

        /// <inheritdoc />
        public ICommand ClearSelection { get; }

        /// <inheritdoc />
        public bool IsChoiceUpdatingStateVisible
        {
            get => _isChoiceUpdatingStateVisible;
            set => SetProperty(ref _isChoiceUpdatingStateVisible, value);
        }

        /// <inheritdoc />
        public bool IsChoiceUpdatingActivityIndicatorVisible
        {
            get => _isChoiceUpdatingActivityIndicatorVisible;
            set => SetProperty(ref _isChoiceUpdatingActivityIndicatorVisible, value);
        }

        /// <inheritdoc />
        public SelectionOptionDetailsDisplayModel SelectionOptionDetailsDisplayModel
        {
            get => _selectionOptionDetailsDisplayModel;
            set => SetProperty(ref _selectionOptionDetailsDisplayModel, value);
        }

        /// <inheritdoc />
        public bool IsFileUploadToolbarVisible
        {
            get => _isFileUploadToolbarVisible;
            set => SetProperty(ref _isFileUploadToolbarVisible, value);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// After this runs, Load and Retry return at once until a new transfer is set.
        /// </summary>
        protected override Task ClearModelData()
        {
            _dataTransfer = null;
            _selectionItem = null;
            _selectionListBasicInfo = null;
            SelectionOptionDetailsDisplayModel = null;
            return Task.CompletedTask;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the selection and the project's selection settings (from the server when asked)
        /// and shows the option the transfer names.
        /// </summary>
        private async Task LoadDataAsync(bool loadFromServer)
        {
            // Nothing runs without a transfer, and IsBusy and LoadCompleted are left untouched.
            if (_dataTransfer == null)
                return;

            try
            {
                IsBusy = true;
                LoadCompleted = false;

                var projectId = _currentProjectHelper.ProjectId;
                ProjectCurrency = _currentProjectHelper.ProjectCurrencySymbol;
                // Template projects hide the file upload toolbar.
                IsFileUploadToolbarVisible = _currentProjectHelper.ProjectStatus != ProjectStatus.Template;

                _selectionListBasicInfo = await _specsAndSelectionsRepository.GetSelectionItemBasicInfosAsync(projectId, loadFromServer);
                // Without a stored copy (offline storage off) the selection is read from the server.
                _selectionItem = await _specsAndSelectionsRepository.GetSelectionItemDetails(_dataTransfer.SelectionId, projectId, loadFromServer)
                    ?? await _specsAndSelectionsRepository.GetSelectionItemDetails(_dataTransfer.SelectionId, projectId, true);

                // ShowOption throws when the option or the basic info is missing, and the catch
                // below handles that like any load error. ShowErrorScreen is cleared only on
                // success.
                ShowOption();
                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
            finally
            {
                // These run on success, on failure and on an early throw, so LoadCompleted always
                // ends true.
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        /// <summary>
        /// The declined option is found by its flag, any other by its id.
        /// </summary>
        private EstimateSelectionOption GetOption()
        {
            // Example: with IsDeclinedOption set, the first declined option is taken whatever
            // SelectionOptionId holds. Otherwise the option must match the id and must not itself
            // be the declined option. A null _selectionItem gives null, but _dataTransfer must
            // already be set.
            return _dataTransfer.IsDeclinedOption
                ? _selectionItem?.SelectionOptionList.FirstOrDefault(o => o.IsDeclinedOption)
                : _selectionItem?.SelectionOptionList.FirstOrDefault(o => o.OptionId == _dataTransfer.SelectionOptionId && !o.IsDeclinedOption);
        }

        private void ShowOption()
        {
            var option = GetOption();
            // Throwing hands the case to the caller's catch, which shows the error screen during a
            // load or a message dialog during an update.
            if (option == null || _selectionListBasicInfo == null)
                throw new InvalidOperationException("The selection option was not found.");

            // A whole new display model replaces the old one on every load and update.
            SelectionOptionDetailsDisplayModel = new SelectionOptionDetailsDisplayModel(
                _currentProjectHelper.FinancialStructure,
                UserData.CurrentUserType,
                ProjectCurrency,
                _selectionListBasicInfo,
                _selectionItem,
                option);
        }

        /// <summary>
        /// Chooses this option (with the typed description for a free-form option), or declines
        /// the selection for the declined option.
        /// </summary>
        private async Task MakeSelectionAsync()
        {
            var option = GetOption();
            // Before a load has built the display model, tapping does nothing.
            if (option == null || SelectionOptionDetailsDisplayModel == null)
                return;

            // The description is sent only when the option's description can be edited; otherwise
            // an empty string goes with the selection.
            await UpdateChoiceAsync(() => option.IsDeclinedOption
                ? _specsAndSelectionsRepository.DeclineSelection(_dataTransfer.SelectionId, _currentProjectHelper.ProjectId)
                : _specsAndSelectionsRepository.MakeSelection(_dataTransfer.SelectionId, _currentProjectHelper.ProjectId, option.OptionId,
                    SelectionOptionDetailsDisplayModel.IsOptionDescriptionEditable ? SelectionOptionDetailsDisplayModel.Description : string.Empty));
        }

        private async Task ClearSelectionAsync()
        {
            var option = GetOption();
            if (option == null)
                return;

            // Both the option id and its declined flag are passed, so clearing works for the
            // declined option too.
            await UpdateChoiceAsync(() => _specsAndSelectionsRepository.ClearSelection(
                _dataTransfer.SelectionId, _currentProjectHelper.ProjectId, option.OptionId, option.IsDeclinedOption));
        }

        /// <summary>
        /// Shows the updating state while the change is sent. A rejected change shows its
        /// messages; an accepted one shows the selection as the back-end returns it.
        /// </summary>
        private async Task UpdateChoiceAsync(Func<Task<UpdateSelectionItemResponse>> update)
        {
            try
            {
                // Both flags are set before the request and reset in finally, so they are cleared
                // after an early return or an exception as well.
                IsChoiceUpdatingStateVisible = true;
                IsChoiceUpdatingActivityIndicatorVisible = true;

                var response = await update();

                // A null response counts as a rejection. If it carries an error list, the
                // validation helper turns that list into the message; otherwise the generic error
                // body is shown.
                if (response == null || response.ValidationError)
                {
                    var message = response?.ValidationErrorList != null
                        ? _validationHelper.GetSpecsAndSelectionsErrorMessages(response.ValidationErrorList.ToList())
                        : GetTranslation("Default_Error_Body");
                    await DisplayMessage(GetTranslation("Oops_Error_Title"), message);
                    // Returning here keeps the current display model, so the screen still shows
                    // the choice as it was before.
                    return;
                }

                // When the response has no updated selection, the details are fetched again from
                // the server so the screen does not show the state from before the change.
                _selectionItem = response.UpdatedSelectionItem
                    ?? await _specsAndSelectionsRepository.GetSelectionItemDetails(_dataTransfer.SelectionId, _currentProjectHelper.ProjectId, true);
                // If the option no longer exists in the updated selection, ShowOption throws. The
                // catch below then logs the exception and shows the generic message, leaving the
                // old display model in place.
                ShowOption();
            }
            catch (Exception e)
            {
                LogException(e);
                await DisplayMessage(GetTranslation("Oops_Error_Title"), GetTranslation("Default_Error_Body"));
            }
            finally
            {
                IsChoiceUpdatingStateVisible = false;
                IsChoiceUpdatingActivityIndicatorVisible = false;
            }
        }

        #endregion
    }
}
