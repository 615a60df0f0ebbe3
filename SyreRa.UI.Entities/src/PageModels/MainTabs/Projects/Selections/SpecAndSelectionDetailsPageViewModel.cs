/*
 * Drives the detail screen for one selection item in the current project. The screen receives its
 * selection through TransferredData. Each Load first reads the item with the repository flag false
 * and fills the notes, tab flags, budget lines, options, user columns and attachments. It then
 * repeats that read with the flag true once the refresh window has passed. LastRefreshTime is
 * shared by TransferredData, the loaders and SetLastRefreshTime, and decides whether that second
 * read runs. Navigating to uploads or comments sets BlockExecutingAppearingCommand, so the next
 * Load skips the first read and only goes through the refresh-window check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Shared;
using MvvmHelpers;
using Xamarin.Forms;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    public class SpecAndSelectionDetailsPageViewModel : MediaAttachmentsHandlerViewModel, ISpecAndSelectionDetailsPageViewModel, INavigatingViewModel
    {
        #region Fields

        private string _selectionName;
        private string _specifications;
        private string _clientNotes;
        private string _tradePartnerNotes;
        /// <summary>
        /// Id of the selection currently shown. TransferredData sets it, and every repository call,
        /// the conversation thread and the upload association read it.
        /// </summary>
        private int _selectionId;
        private bool _isSpecsTabVisible;
        private bool _isOriginalBudgetTabVisible;
        private readonly ISpecsAndSelectionsRepository _specsAndSelectionsRepository;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        /// <summary>
        /// The most recently loaded item. SetUIElements, the list builders and option navigation
        /// all read it, so it must be set before any of them runs.
        /// </summary>
        private EstimateSpecAndSelectionItem _estimateSelectionItem;
        private bool _isSelectionsTabVisible;
        private decimal _totalBudgetPrice;
        private string _projectCurrency;
        private readonly IValidationHelper _validationHelper;

        private bool _isFileUploadToolbarVisible;
        private bool _isCommentToolbarVisible;

        ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel> _originalBudgetLineItemList = new ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel>();
        ObservableRangeCollection<SelectionBasicOptionDisplayModel> _selectionOptionDisplayList = new ObservableRangeCollection<SelectionBasicOptionDisplayModel>();
        ObservableRangeCollection<DefaultTwoRowDisplayModel> _estimateUserColumnDisplayList = new ObservableRangeCollection<DefaultTwoRowDisplayModel>();

        #endregion

        #region constructor

        public SpecAndSelectionDetailsPageViewModel(
            IShareFileService shareFileService,
            IFileDownloadService fileDownloadService,
            ICurrentProjectHelper currentProjectHelper,
            ISpecsAndSelectionsRepository specsAndSelectionsRepository,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IValidationHelper validationHelper
        ) : base(
            fileDownloadService,
            shareFileService,
            analyticsService,
            dialogService,
            userDataHelper,
            navigationHelper
        )
        {
            _specsAndSelectionsRepository = specsAndSelectionsRepository;
            _currentProjectHelper = currentProjectHelper;
            _validationHelper = validationHelper;

            // A normal load honours the standard refresh window. Retry passes one second, so any
            // stamp older than a second lets the refresh read run again.
            Load = BaseCommand.FromTask(async () => { await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds); } );
            Retry = BaseCommand.FromTask(async () => { await LoadDataAsync(1); } );
            PopOutToSpecAndSelectionsPage = BaseCommand.FromTask(async () => { await PopOutToSpecAndSelectionsPageAsync(); });
            NavigateToSelectionOptionDetailsPage = BaseCommand.FromTask<SelectionBasicOptionDisplayModel>(async u => { await NavigateToSelectionOptionDetailsPageAsync(u); });
            HandleMediaAttachmentSelected = BaseCommand.FromTask<DefaultMediaAttachmentDisplayModel>(async mediaDisplayModel => { await HandleMediaAttachmentSelectedAsync(mediaDisplayModel); });

            NavigateToConversationThread = BaseCommand.FromTask(async () => { await NavigateToConversationThreadAsync(); });
        }

        #endregion

        /// <summary>
        /// Resets only the title. The lists, notes and flags keep their values until the next
        /// SetUIElements replaces them.
        /// </summary>
        protected override Task ClearModelData()
        {
            SelectionName = string.Empty;
            return Task.CompletedTask;
        }

        public override object TransferredData {
            set {
                if (value is SpecAndSelectionDetailsPageDataTransfer data) {
                    // Opening a different selection clears the refresh stamp. Without this, a
                    // refresh made for the previous selection would hold back the refresh read for
                    // the new one.
                    if (_selectionId != data.SelectionId)
                    {
                        LastRefreshTime = DateTime.MinValue;
                    }
                    
                    // Points local storage at the project's selection basic-info list document,
                    // the one read by GetSelectionItemBasicInfosAsync for the same project.
                    LocalStorageDocuments = new List<string> { SpecsAndSelectionRepositoryConstants.GetSpecsAndSelectionBasicInfoListDocumentId(_currentProjectHelper.ProjectId) };
                    // Marks the screen as not loaded until the next LoadDataAsync finishes.
                    LoadCompleted = false;
                    _selectionId = data.SelectionId;
                    SelectionName = data.SelectionName;
                }
            }
        }

        #region public properties

        public string SelectionName
        {
            get => _selectionName;
            set
            {
                _selectionName = value;
                OnPropertyChanged(nameof(SelectionName));
            }
        }

        public ICommand PopOutToSpecAndSelectionsPage { get; }

        public string Specifications
        {
            get => _specifications;
            set
            {
                _specifications = value;
                OnPropertyChanged(nameof(Specifications));
            }
        }

        public string TradePartnerNotes
        {
            get => _tradePartnerNotes;
            set
            {
                _tradePartnerNotes = value;
                OnPropertyChanged(nameof(TradePartnerNotes));
            }
        }

        public string ClientNotes
        {
            get => _clientNotes;
            set
            {
                _clientNotes = value;
                OnPropertyChanged(nameof(ClientNotes));
            }
        }

        public bool IsSpecsTabVisible
        {
            get => _isSpecsTabVisible;
            set
            {
                _isSpecsTabVisible = value;
                OnPropertyChanged(nameof(IsSpecsTabVisible));
            }
        }

        public bool IsSelectionsTabVisible
        {
            get => _isSelectionsTabVisible;
            set
            {
                _isSelectionsTabVisible = value;
                OnPropertyChanged(nameof(IsSelectionsTabVisible));
            }
        }

        public bool IsOriginalBudgetTabVisible
        {
            get => _isOriginalBudgetTabVisible;
            set
            {
                _isOriginalBudgetTabVisible = value;
                OnPropertyChanged(nameof(IsOriginalBudgetTabVisible));
            }
        }

        public ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel> OriginalBudgetLineItemList
        {
            get => _originalBudgetLineItemList;
            set
            {
                _originalBudgetLineItemList = value;
                OnPropertyChanged(nameof(OriginalBudgetLineItemList));
            }
        }

        public ObservableRangeCollection<SelectionBasicOptionDisplayModel> SelectionOptionDisplayList
        {
            get => _selectionOptionDisplayList;
            set
            {
                _selectionOptionDisplayList = value;
                OnPropertyChanged(nameof(SelectionOptionDisplayList));
            }
        }

        public ObservableRangeCollection<DefaultTwoRowDisplayModel> OriginalBudgetEstimateUserColumnDisplayList
        {
            get => _estimateUserColumnDisplayList;
            set
            {
                _estimateUserColumnDisplayList = value;
                OnPropertyChanged(nameof(OriginalBudgetEstimateUserColumnDisplayList));
            }
        }

        public ICommand NavigateToSelectionOptionDetailsPage { get; }

        public decimal TotalBudgetPrice
        {
            get => _totalBudgetPrice;
            set
            {
                _totalBudgetPrice = value;
                OnPropertyChanged(nameof(TotalBudgetPrice));
            }
        }

        public string ProjectCurrency
        {
            get => _projectCurrency;
            set
            {
                _projectCurrency = value;
                OnPropertyChanged(nameof(ProjectCurrency));
            }
        }

        public ICommand NavigateToConversationThread { get; }


        public bool IsFileUploadToolbarVisible
        {
            get => _isFileUploadToolbarVisible;
            set
            {
                _isFileUploadToolbarVisible = value;
                OnPropertyChanged(nameof(IsFileUploadToolbarVisible));
            }
        }

        public bool IsCommentToolbarVisible
        {
            get => _isCommentToolbarVisible;
            set
            {
                _isCommentToolbarVisible = value;
                OnPropertyChanged(nameof(IsCommentToolbarVisible));
            }
        }


        #endregion

        #region private & protected methods

        /// <summary>
        /// Runs one full load. The optional first read happens inside the try, and any failure
        /// there goes to ErrorHappened. The finally then always tries the refresh read with
        /// exceptions swallowed, so a failed first read still gets a server attempt. It ends by
        /// reloading if the selection changed meanwhile.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            // The id is captured before any await, so a TransferredData call that arrives during
            // the awaits can be detected below.
            int selectionId = _selectionId;
            try
            {
                // Set when this screen navigated away or an upload completed. The flag is consumed
                // here, so only the first appearing after that skips the first read, and the
                // finally still runs the refresh check.
                if (BlockExecutingAppearingCommand)
                {
                    BlockExecutingAppearingCommand = false;
                }
                else
                {
                    LoadCompleted = false;
                    IsBusy = true;
                    await LoadDataInternalAsync(secondsToRefresh);
                }
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
            finally
            {
                // These run even when the first read threw or was skipped. The busy indicator
                // therefore drops before the refresh read, which runs in the background of a
                // screen that already shows content.
                LoadCompleted = true;
                IsBusy = false;
                // With raiseException false, a failed refresh is only logged. If
                // LoadDataInternalAsync already refreshed and stamped LastRefreshTime, this call
                // finds the window fresh and does nothing.
                await LoadSelectionDetailsFromServer(false, secondsToRefresh);
            }

            // A selection opened while this load ran found Load busy, so it is loaded now, with
            // the refresh window the load of the previous one stamped cleared again.
            if (selectionId != _selectionId)
            {
                // The recursion repeats until one load finishes with the selection it started
                // with.
                LastRefreshTime = DateTime.MinValue;
                await LoadDataAsync(secondsToRefresh);
            }
        }

        /// <summary>
        /// Fills the UI from the first read. When that read returns null, the refresh read runs
        /// instead, with raiseException true, so its failure reaches LoadDataAsync's catch and
        /// ErrorHappened.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            _estimateSelectionItem = await _specsAndSelectionsRepository.GetSelectionItemDetails(_selectionId, _currentProjectHelper.ProjectId, false);
            if (_estimateSelectionItem is null)
            {
                // The stamp is cleared so NeedsToRefresh measures against DateTime.MinValue and
                // the refresh read below is not skipped because of an earlier refresh.
                LastRefreshTime = DateTime.MinValue;
                await LoadSelectionDetailsFromServer(true, secondsToRefresh);
                return;
            }

            await SetUIElements();
        }

        /// <summary>
        /// Copies _estimateSelectionItem and the project-wide selection settings into the bound
        /// properties. It is shared by both reads, so both produce the same screen state. The
        /// option list must be built before option navigation, because
        /// BuildSelectionOptionDisplayList reorders the item's own option list.
        /// </summary>
        private async Task SetUIElements()
        {
            SelectionItemBasicInfoListResponse selectionItemInfo = await _specsAndSelectionsRepository.GetSelectionItemBasicInfosAsync(_currentProjectHelper.ProjectId, false);
            ClientNotes = _estimateSelectionItem.ClientNotes;
            TradePartnerNotes = _estimateSelectionItem.TradePartnerNotes;
            Specifications = _estimateSelectionItem.Specification;
            // The specs tab shows when any of the three texts has non-whitespace content. For
            // example, empty specs and client notes with trade partner notes "Paint" still show
            // the tab.
            IsSpecsTabVisible = (!string.IsNullOrWhiteSpace(ClientNotes) || !string.IsNullOrWhiteSpace(TradePartnerNotes)) || !string.IsNullOrWhiteSpace(Specifications);
            // Every selection type except BasicSelection offers options, so only BasicSelection
            // hides the selections tab.
            IsSelectionsTabVisible = _estimateSelectionItem.SelectionItemType != SelectionItemType.BasicSelection;
            IsOriginalBudgetTabVisible = selectionItemInfo.ShowOriginalBudget;
            ProjectCurrency = _currentProjectHelper.ProjectCurrencySymbol;
            
            List<SpecAndSelectionCostLineItemDisplayModel> budgetDisplayModels = new List<SpecAndSelectionCostLineItemDisplayModel>();
            foreach (var budgetCostLine in _estimateSelectionItem.BudgetLineList)
            {
                budgetDisplayModels.Add(new SpecAndSelectionCostLineItemDisplayModel(false)
                {
                    Description = budgetCostLine.Description,
                    FormattedTotalCostLineAmount = selectionItemInfo.ShowOriginalBudgetLineItemPrice ? budgetCostLine.ExtendedCost.GetCurrencyString(_currentProjectHelper.ProjectCurrencySymbol) : string.Empty
                });
            }

            OriginalBudgetLineItemList = new ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel>(budgetDisplayModels);
            IsFileUploadToolbarVisible = selectionItemInfo.AllowFileUploadOnSelections;
            // Comments are offered for every project status except Template.
            IsCommentToolbarVisible = !(_currentProjectHelper.ProjectStatus == ProjectStatus.Template);

            // The total is the sum of SellPrice over all budget lines, while the line rows show
            // ExtendedCost. An empty list gives 0, and lines of 100 and 250.50 give 350.50.
            TotalBudgetPrice = _estimateSelectionItem.BudgetLineList.Sum(x => x.SellPrice);

            BuildSelectionOptionDisplayList(selectionItemInfo.ShowOptionPrice);
            SetupFileAndPhotoDisplayList(_estimateSelectionItem.FileAttachmentList);
            BuildOriginalBudgetEstimateUserColumnDisplayList(selectionItemInfo.ShowOriginalBudgetLineItemPrice);
        }

        /// <summary>
        /// Maps each estimate user column through its display extension. The flag decides whether
        /// the column's price is included, and it follows the same setting as the budget line
        /// prices.
        /// </summary>
        private void BuildOriginalBudgetEstimateUserColumnDisplayList(bool showEstimateUserColumnPrice)
        {
            List<DefaultTwoRowDisplayModel> originalBudgetUserColumnDisplayList = _estimateSelectionItem.EstimateUserColumnList
                .Select(x => x.GetBasicEstimateUserColumnDisplay(_currentProjectHelper.ProjectCurrencySymbol, showEstimateUserColumnPrice)).ToList();

            OriginalBudgetEstimateUserColumnDisplayList = new ObservableRangeCollection<DefaultTwoRowDisplayModel>(originalBudgetUserColumnDisplayList);
        }

        /// <summary>
        /// Tags uploads started from this screen as selection-item files of the current project. It
        /// attaches a callback that links the uploaded files to this selection once the upload
        /// succeeds.
        /// </summary>
        protected override MediaUploaderDataTransfer SetDataTransferPropertiesForFileUploads(MediaUploaderDataTransfer dataTransfer)
        {
            dataTransfer.SelectedFileAssociationType = MediaAssociationType.SelectionItem;
            dataTransfer.ProjectId = _currentProjectHelper.ProjectId;
            dataTransfer.FilesUploadSuccessfullCallback = async newFileAttachments =>
            {
                await UpdateSelectionItemWithUploadedFiles(newFileAttachments);
            };

            return dataTransfer;
        }

        /// <summary>
        /// Links newly uploaded files to the selection and redraws the attachments from the
        /// returned item. A validation error and an exception both show the same default message,
        /// and an exception is also logged. In those cases the attachment list is left as it was.
        /// </summary>
        private async Task UpdateSelectionItemWithUploadedFiles(List<FileAttachment> newlyUploadedFiles)
        {
            var validationErrorModel = _validationHelper.GetDefaultErrorMessage();
            // The upload returns to this screen, and this flag makes that return skip the first
            // read in LoadDataAsync. The attachments are redrawn here from the response instead.
            BlockExecutingAppearingCommand = true;

            try
            {
                var response = await _specsAndSelectionsRepository.AddNewFilesToSelectionAsync(_selectionId, _currentProjectHelper.ProjectId, newlyUploadedFiles);
                if (response.ValidationError) 
                {
                    await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
                    return;
                }

                // With no updated item in the response, null is passed as the attachment list.
                SetupFileAndPhotoDisplayList(response.UpdatedSelectionItem?.FileAttachmentList);
            }
            catch (Exception e)
            {
                await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
                LogException(e);
            }

            await Task.CompletedTask;
        }

        protected override async Task NavigateToMediaUploadPageAsync(MediaType mediaTypeToUpload)
        {
            // The flag is set before navigating, so the appearing Load that runs on return skips
            // the first read.
            BlockExecutingAppearingCommand = true;
            await base.NavigateToMediaUploadPageAsync(mediaTypeToUpload);
        }

        /// <summary>
        /// Finds the underlying option for a tapped row, using the options of the last loaded item.
        /// A declined row matches the item's first declined option by flag alone. Other rows match
        /// by OptionId among non-declined options. If nothing matches, nothing happens.
        /// </summary>
        private async Task NavigateToSelectionOptionDetailsPageAsync(SelectionBasicOptionDisplayModel selectionOptionDisplay)
        {
            EstimateSelectionOption currentSelectionOption = selectionOptionDisplay.IsDeclinedOption
                ? _estimateSelectionItem.SelectionOptionList.FirstOrDefault(x => x.IsDeclinedOption)
                : _estimateSelectionItem.SelectionOptionList.FirstOrDefault(x => x.OptionId == selectionOptionDisplay.ItemId && !x.IsDeclinedOption);

            if (currentSelectionOption != null)
            {
                var dataTransfer = new SelectionOptionDetailsPageDataTransfer
                {
                    SelectionName = _estimateSelectionItem.Name,
                    SelectionId = _estimateSelectionItem.SelectionId,
                    SelectionOptionId = currentSelectionOption.OptionId,
                    OptionNumber = currentSelectionOption.OptionNumber,
                    IsDeclinedOption = currentSelectionOption.IsDeclinedOption,
                    IsOpenEndedChoice = _estimateSelectionItem.SelectionItemType == SelectionItemType.OpenEndedChoice
                };

                await NavigationHelper.NavigateAsync<ISelectionOptionDetailsPageViewModel>(Navigation, dataTransfer);
            }
        }

        /// <summary>
        /// Builds the option rows and sorts _estimateSelectionItem.SelectionOptionList by
        /// OptionNumber in place, which is the order option navigation later searches.
        /// </summary>
        private void BuildSelectionOptionDisplayList(bool showOptionPrice)
        {
            List<SelectionBasicOptionDisplayModel> displayList = new List<SelectionBasicOptionDisplayModel>();
            _estimateSelectionItem.SelectionOptionList = _estimateSelectionItem.SelectionOptionList.OrderBy(x => x.OptionNumber).ToList();
            foreach (EstimateSelectionOption option in _estimateSelectionItem.SelectionOptionList)
            {
                string primaryText;
                string secondaryText;

                // Freeform choices are numbered, for example "Option 2". Every other type labels
                // each row with the single custom-option text.
                if (_estimateSelectionItem.SelectionItemType == SelectionItemType.FreeformChoice)
                    primaryText = $"{GetTranslation("Option")} {option.OptionNumber}";
                else
                    primaryText = GetTranslation("CustomOption");

                // An open-ended choice with a blank description shows a prompt in place of the
                // empty text.
                if (_estimateSelectionItem.SelectionItemType == SelectionItemType.OpenEndedChoice && string.IsNullOrWhiteSpace(option.Description))
                    secondaryText = GetTranslation("DescribeYourPreferenceForThisSelection");
                else
                    secondaryText = option.Description;

                // Hidden prices give an empty string. Otherwise a TBD price shows "TBD", and any
                // other price is formatted with the project currency symbol.
                string rightText = showOptionPrice ? option.PriceTBD ? "TBD" : option.Price.GetCurrencyString(_currentProjectHelper.ProjectCurrencySymbol) : string.Empty;
                bool isSelected = option.IsSelected;

                // A declined option overrides all the texts and shows no price. Its success badge
                // follows the item's IsDeclined rather than the option's IsSelected.
                if (option.IsDeclinedOption)
                {
                    primaryText = GetTranslation("Decline");
                    secondaryText = GetTranslation("DeclineSelectionDescription");
                    rightText = string.Empty;
                    isSelected = _estimateSelectionItem.IsDeclined;
                }

                displayList.Add(new SelectionBasicOptionDisplayModel
                {
                    PrimaryText = primaryText,
                    SecondaryText = secondaryText,
                    ItemId = option.OptionId,
                    ChevronText = rightText,
                    RightImageSource = isSelected ? "resource://SyreRa.UI.Resources.badge_icon_rounded_success.svg" : string.Empty,
                    IsDeclinedOption = option.IsDeclinedOption
                });
            }

            // OrderBy on a bool puts false before true and keeps the existing order within each
            // group. Rows numbered 0 (declined), 1 and 2 therefore end up as 1, 2, Decline.
            displayList = displayList
                .OrderBy(x => x.PrimaryText == GetTranslation("Decline")).ToList();

            SelectionOptionDisplayList = new ObservableRangeCollection<SelectionBasicOptionDisplayModel>(displayList);
        }

        /// <summary>
        /// Rereads the item with the repository flag true and rebuilds the UI, but only once
        /// NeedsToRefresh reports the window elapsed. Success stamps the current UTC time and hides
        /// the error screen. Failure is rethrown only when raiseException is set, and logged
        /// otherwise.
        /// </summary>
        private async Task LoadSelectionDetailsFromServer(bool raiseException, int secondsToRefresh)
        {
            try
            {
                if (NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                {
                    _estimateSelectionItem = await _specsAndSelectionsRepository.GetSelectionItemDetails(_selectionId, _currentProjectHelper.ProjectId, true);
                    await SetUIElements();

                    // The stamp is written only after SetUIElements succeeds, so a failed read
                    // leaves the window open for the next attempt.
                    LastRefreshTime = DateTime.UtcNow;
                    ShowErrorScreen = false;
                }
            }
            catch (Exception e)
            {
                if (raiseException)
                    throw;

                LogException(e);
            }
        }

        private async Task PopOutToSpecAndSelectionsPageAsync()
        {
            // Closes this screen as a modal.
            await NavigationHelper.PopModalAsync();
        }

        /// <summary>
        /// Opens the comment thread for this selection. The thread id is the selection id and the
        /// comment type is SpecsAndSelections.
        /// </summary>
        private async Task NavigateToConversationThreadAsync()
        {
            var dataTransfer = new ConversationThreadPageDataTransfer
            {
                CType = CommentType.SpecsAndSelections,
                ProjectId = _currentProjectHelper.ProjectId,
                ThreadId = _selectionId,
                ThreadName = SelectionName
            };

            // Set before navigating, so returning from the conversation skips the first read in
            // LoadDataAsync.
            BlockExecutingAppearingCommand = true;
            await NavigationHelper.NavigateAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer);
        }

        /// <summary>
        /// Stamps the current UTC time, so Load calls within the refresh window skip the refresh
        /// read.
        /// </summary>
        public void SetLastRefreshTime()
        {
            LastRefreshTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Explicit implementation that forwards reads and writes of INavigatingViewModel.IsBusy to
        /// the base IsBusy.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }

        #endregion
    }
}
