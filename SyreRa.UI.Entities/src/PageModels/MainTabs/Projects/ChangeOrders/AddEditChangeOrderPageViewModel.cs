/*
 * Drives the page that creates or edits a project change order: it loads the change order's
 * details, approvers, notification recipients and attachments, lets the user change them through
 * pick-list and extra-charge pages, and then saves it as a draft or releases it. Navigation data
 * arrives through TransferredData, which resets LastRefreshTime so the next Load fetches the
 * details again. LoadChangeOrderDataFromServiceAsync then builds _changeOrderDetailsToSave, the
 * object that later edits write into and that UpdateChangeOrderAsync sends. Sub-pages report back
 * either through delegates handed to them or through ReceiveData. After a save, delete or cancel,
 * the result decides whether the page pops, opens the change order's details or returns to the
 * project overview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Add/edit view model for one change order; all editable state lives in
    /// _changeOrderDetailsToSave, so it must be loaded before any command that reads it runs.
    /// </summary>
    public class AddEditChangeOrderPageViewModel : ChangeOrderBasePageViewModel, 
        IAddEditChangeOrderPageViewModel
    {
        /// <summary>
        /// Keeps the services this page uses itself and passes the sharing, download, project,
        /// analytics, dialog, user and navigation helpers to the base class. Each command wraps an
        /// async method.
        /// </summary>
        public AddEditChangeOrderPageViewModel(
            ISpecsAndSelectionsService specsAndSelectionsService,
            ICustomAlertHelper customAlertHelper,
            IValidationHelper validationHelper,
            IContractorListServiceRepository contractorListServiceRepo,
            IChangeOrderRepository changeOrderServiceRepository,
            IChangeOrdersService changeOrdersService,
            IShareFileService shareFileService,
            IFileDownloadService fileDownloadService,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(shareFileService,
            fileDownloadService, currentProjectHelper, analyticsService, dialogService,
            userDataHelper, navigationHelper)
        {
            _specsAndSelectionsService = specsAndSelectionsService;
            _customAlertHelper = customAlertHelper;
            _contractorListServiceRepo = contractorListServiceRepo;
            _changeOrderServiceRepository = changeOrderServiceRepository;
            _changeOrdersService = changeOrdersService;
            _currentProjectHelper = currentProjectHelper;
            _validationHelper = validationHelper;

            // Load honours the normal refresh window, while Retry passes 1 second. Both go through
            // LoadDataInternalAsync, which skips the fetch once LastRefreshTime is set. A failed
            // load leaves LastRefreshTime at MinValue, so Retry fetches again.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));
            NavigateToSelectableApprovalsPage = BaseCommand.FromTask(async () => await NavigateToSelectableApprovalsPageAsync());
            NavigateToSelectableNotificationsPage = BaseCommand.FromTask(async () => await NavigateToNotificationRecipientsPageAsync());
            NavigateToAddEditSelectionPage = BaseCommand.FromTask(async () => await NavigateToAddEditSelectionPageAsync());
            DeleteDraftChangeOrder = BaseCommand.FromTask(async () => await DeleteDraftChangeOrderAsync());
            // Add and Edit extra charge share one method; the bool command parameter becomes
            // IsFromExtraChargeFee and the state tells the extra-charge page which mode to open
            // in.
            NavigateToAddExtraChargePage = BaseCommand.FromTask<bool>(async (x) => await NavigateToAddExtraChargePageAsync(x, ChangeOrderExtraChargeState.Add));
            NavigateToEditExtraChargePage = BaseCommand.FromTask<bool>(async (x) => await NavigateToAddExtraChargePageAsync(x, ChangeOrderExtraChargeState.Edit));
            NavigateToOtherApprovedChangeOrdersPage = BaseCommand.FromTask(async () => await NavigateToOtherApprovedChangeOrdersPageAsync());
            // Both commands run the same validate-and-send path; the flag only adds the approver
            // check and picks the post-save navigation.
            SaveDraft = BaseCommand.FromTask(async () => await UpdateChangeOrderAsync(false));
            ReleaseChangeOrder = BaseCommand.FromTask(async () => await UpdateChangeOrderAsync(true));
            CancelSave = BaseCommand.FromTask(async () => await CancelSaveAsync());
        }

        /// <summary>
        /// Clearing the model means putting the page back to an empty change order through
        /// ResetDataAsync.
        /// </summary>
        protected override Task ClearModelData() => ResetDataAsync();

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

        /// <summary>
        /// Navigation input for this page; its ChangeOrderId is used to fetch and to delete, and
        /// IsDraftChangeOrder picks the title and delete-button visibility.
        /// </summary>
        private AddEditChangeOrderPageDataTransfer _dataTransfer;

        private readonly IChangeOrdersService _changeOrdersService;

        private readonly ICurrentProjectHelper _currentProjectHelper;

        private readonly IChangeOrderRepository _changeOrderServiceRepository;

        private ObservableRangeCollection<SelectableUserDisplayModel> _approvals;
        public ObservableRangeCollection<SelectableUserDisplayModel> Approvals
        {
            get => _approvals;
            set
            {
                _approvals = value;
                OnPropertyChanged(nameof(Approvals));
            }
        }

        /// <summary>
        /// Working copy sent to the service on save. It is built from DisplayModel at load, and its
        /// approval, recipient and line-item lists are then replaced with the sorted response
        /// lists.
        /// </summary>
        private ChangeOrderDetails _changeOrderDetailsToSave;

        public ICommand NavigateToSelectableApprovalsPage { get; }

        public ICommand NavigateToEditExtraChargePage { get; }
        public ICommand NavigateToAddExtraChargePage { get; }

        /// <summary>
        /// Uses the user's chosen date format, falling back to the global default when UserInfo is
        /// null.
        /// </summary>
        public string DateFormat => UserInfo?.DateFormat.GetEnumDescription(GlobalAppConstants.DefaultDateFormat) ??
                                    GlobalAppConstants.DefaultDateFormat;

        private ObservableRangeCollection<SelectableUserDisplayModel> _notificationRecipients;
        private readonly IContractorListServiceRepository _contractorListServiceRepo;
        private readonly IValidationHelper _validationHelper;
        private bool _isDeleteDraftButtonVisible;
        public ObservableRangeCollection<SelectableUserDisplayModel> NotificationRecipients
        {
            get => _notificationRecipients;
            set
            {
                _notificationRecipients = value;
                OnPropertyChanged(nameof(NotificationRecipients));
            }
        }

        public ICommand NavigateToSelectableNotificationsPage { get; }

        public ICommand NavigateToAddEditSelectionPage { get; }

        /// <summary>
        /// Kept from the last load so the other-approved-change-orders page can show them without
        /// another service call.
        /// </summary>
        private List<ChangeOrder> _otherApprovedChangeOrders;

        private ChangeOrderDetailsResponse _changeOrderDetailsResponse;
        /// <summary>
        /// Starts as the loaded attachment list and is replaced whenever the base class reports
        /// updated files. Saving keeps only entries whose UserFileOId is -1.
        /// </summary>
        private List<FileAttachment> _mediaAttachmentsToSave;
        private readonly ICustomAlertHelper _customAlertHelper;

        private readonly ISpecsAndSelectionsService _specsAndSelectionsService;

        /// <summary>
        /// True when at least one approver is a ProjectTeamMember. Releasing is refused while this
        /// is false; it is set at load and whenever the approver selection changes.
        /// </summary>
        private bool _isContractorSelectedForApproval = false;

        public override object TransferredData
        {
            set
            {
                // Data of any other type is ignored and leaves the page as it was.
                if (!(value is AddEditChangeOrderPageDataTransfer notifierDataModel)) return;

                _dataTransfer = notifierDataModel;
                // MinValue is the marker LoadDataInternalAsync checks, so each new navigation
                // forces one fresh load even if the page was shown before.
                LastRefreshTime = DateTime.MinValue;
                // The translated text is a format string that takes the project's own singular
                // name for a change order. Drafts get the edit wording and new ones the create
                // wording.
                PageTitle = string.Format(_dataTransfer.IsDraftChangeOrder
                        ? GetTranslation("EditChangeOrder")
                        : GetTranslation("CreateChangeOrder"),
                    _currentProjectHelper.ProjectChangeOrderSingularName);
                IsDeleteDraftButtonVisible = _dataTransfer.IsDraftChangeOrder;

            }
        }

        public ICommand DeleteDraftChangeOrder { get; }

        public bool IsDeleteDraftButtonVisible
        {
            get => _isDeleteDraftButtonVisible;
            set
            {
                _isDeleteDraftButtonVisible = value;
                OnPropertyChanged(nameof(IsDeleteDraftButtonVisible));
            }
        }

        public ICommand NavigateToOtherApprovedChangeOrdersPage { get; }

        public ICommand SaveDraft { get; set; }

        public ICommand ReleaseChangeOrder { get; set; }

        public ICommand CancelSave { get; }

        /// <summary>
        /// The busy and load flags bracket the whole load. LoadDataInternalAsync catches its own
        /// exceptions, so the flags are reset even when the fetch fails.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            IsBusy = true;
            LoadCompleted = false;

            await LoadDataInternalAsync(secondsToRefresh);

            IsBusy = false;
            LoadCompleted = true;

            await Task.CompletedTask;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                // Only one fetch happens per TransferredData assignment. Repeated Load calls, such
                // as reappearing after a sub-page, keep the user's unsaved edits.
                if (LastRefreshTime != DateTime.MinValue) return;
                
                // A new display model is created with the project currency before the data is
                // filled in, so nothing from an earlier change order remains.
                DisplayModel = new ChangeOrderDetailsDisplayModel
                {
                    ProjectCurrency = _currentProjectHelper.ProjectCurrencySymbol
                };
                await LoadChangeOrderDataFromServiceAsync(secondsToRefresh);
                // The timestamp is set only after a successful load, and the error screen is
                // hidden only then. On failure ErrorHappened handles the exception and the page
                // can still be retried.
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;

            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
        }

        /// <summary>
        /// The assignable approvers are fetched first because they are needed to build the approval
        /// display items. The change order details come next, and all following steps fill either
        /// the display or _changeOrderDetailsToSave from that response.
        /// </summary>
        private async Task LoadChangeOrderDataFromServiceAsync(int secondsToRefresh)
        {
            var assignableUsersForApproval =
                await _changeOrderServiceRepository.GetAssignableUsersForChangeOrderApprovals(
                    _currentProjectHelper.ProjectId);

            _changeOrderDetailsResponse =
                await _changeOrdersService.GetChangeOrderDetailsForAddEdit(_dataTransfer.ChangeOrderId,
                    _currentProjectHelper.ProjectId);

            // Line items are ordered by Category and then Name before they reach the UI.
            // ReceiveData applies the same order after adding an item, so the list stays
            // consistent.
            _changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList = _changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList.OrderBy(x => x.Category).ThenBy(x => x.Name).ToList();
            SetChangeOrderDetailUIElements(_changeOrderDetailsResponse, false);
            // The object to save is derived from the display model that
            // SetChangeOrderDetailUIElements has just filled. Its lists are overwritten in the
            // steps below.
            _changeOrderDetailsToSave = DisplayModel.GetChangeOrderDetailsToAddOrEdit();

            _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList = _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList.OrderBy(x => x.UserDisplayName).ToList();

            // The save object and the response now hold the same sorted list instance, so later
            // changes to one are seen through the other.
            _changeOrderDetailsToSave.ApprovalList = _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList;

            // Each approval becomes a selectable display item built with the list of users who can
            // approve, fetched at the start of this method.
            Approvals = new ObservableRangeCollection<SelectableUserDisplayModel>(_changeOrderDetailsToSave.ApprovalList.Select((x) => x.GetSelectableUserDisplayModel(assignableUsersForApproval)));

            _changeOrderDetailsResponse.ChangeOrderDetails.NotificationRecipients =
                _changeOrderDetailsResponse.ChangeOrderDetails.NotificationRecipients.OrderBy(x => x.DisplayName)
                    .ToList();
            _changeOrderDetailsToSave.NotificationRecipients =
                _changeOrderDetailsResponse.ChangeOrderDetails.NotificationRecipients;

            NotificationRecipients =
                new ObservableRangeCollection<SelectableUserDisplayModel>(
                    _changeOrderDetailsToSave.NotificationRecipients.Select((x) => x.GetSelectableUserDisplayModel()));

            SetupFileAndPhotoDisplayList(_changeOrderDetailsResponse.FileAttachmentList);

            // Line items are shared the same way, so items added later through ReceiveData go into
            // the list that is sent on save.
            _changeOrderDetailsToSave.ChangeOrderLineItemList =
                _changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList;

            _otherApprovedChangeOrders = _changeOrderDetailsResponse.OtherApprovedChangeOrders;

            _mediaAttachmentsToSave = _changeOrderDetailsResponse.FileAttachmentList;
            // The release rule is seeded from the loaded approvers. For example, an approval list
            // holding only a Client user gives false, and the user must add a team member before
            // releasing.
            _isContractorSelectedForApproval = _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList.Any(x => x.ApprovalUserType == UserType.ProjectTeamMember);
        }

        /// <summary>
        /// Puts the page back to an empty change order with minimum-value dates and no attachments,
        /// using the same UI setup as a real load.
        /// </summary>
        private async Task ResetDataAsync()
        {
            IsDeleteDraftButtonVisible = false;
            Approvals = new ObservableRangeCollection<SelectableUserDisplayModel>();
            NotificationRecipients = new ObservableRangeCollection<SelectableUserDisplayModel>();
            _changeOrderDetailsResponse = new ChangeOrderDetailsResponse
            {
                ChangeOrderDetails = new ChangeOrderDetails
                {
                    ContractDate = GlobalAppConstants.MinDateValue,
                    NewSubstantialCompletionDate = GlobalAppConstants.MinDateValue,
                    PriorSubstantialCompletionDate = GlobalAppConstants.MinDateValue
                },
                FileAttachmentList = new List<FileAttachment>()
            };

            SetChangeOrderDetailUIElements(_changeOrderDetailsResponse, false);
            SetupFileAndPhotoDisplayList(_changeOrderDetailsResponse.FileAttachmentList);

            // _changeOrderDetailsToSave is not rebuilt here; when it exists from an earlier
            // load, its line items are pointed at the empty response's list.
            if (_changeOrderDetailsToSave != null)
                _changeOrderDetailsToSave.ChangeOrderLineItemList =
                    _changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Configures the upload page for change order media on the current project and turns off
        /// its custom pop after upload.
        /// </summary>
        protected override MediaUploaderDataTransfer SetDataTransferPropertiesForFileUploads(
            MediaUploaderDataTransfer dataTransfer)
        {
            dataTransfer.RequiresCustomPopAfterFileUploads = false;
            dataTransfer.ProjectId = _currentProjectHelper.ProjectId;
            dataTransfer.SelectedFileAssociationType = MediaAssociationType.ChangeOrderDetails;
            return dataTransfer;
        }

        /// <summary>
        /// Only stores the list; nothing is uploaded until the change order is saved.
        /// </summary>
        protected override async Task UpdateMediaAttachments(List<FileAttachment> updatedFiles)
        {
            _mediaAttachmentsToSave = updatedFiles;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Turns the untyped list the multi-select page fetched into display items. Any other type
        /// yields an empty list, users are sorted by display name, and an item is marked selected
        /// when its UserOId is in selectedItems.
        /// </summary>
        private List<SelectableUserDisplayModel> GetSelectableUserDisplayModel(object response, List<int> selectedItems)
        {
            var listToReturn = new List<SelectableUserDisplayModel>();
            if (!(response is List<AssignableUser> assignableUsers)) return listToReturn;

            assignableUsers = assignableUsers.OrderBy(x => x.DisplayName).ToList();

            listToReturn = assignableUsers.Select((user) =>
                    user.GetSelectableUserDisplayModel(selectedItems.Contains(user.UserOId),
                        GetGroupName(user.CoConUserType)))
                .ToList();
            return listToReturn;
        }

        /// <summary>
        /// Heading used to group users in the pick list; any user type not listed gets an empty
        /// group name.
        /// </summary>
        private string GetGroupName(UserType userType)
        {
            switch (userType)
            {
                case UserType.Client:
                    return GetTranslation("Clients");
                case UserType.ProjectTeamMember:
                    return GetTranslation("TeamMembers");
                case UserType.TradePartner:
                    return GetTranslation("TradePartners");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Matching is case-insensitive and looks only at first and last name. For example, "an"
        /// matches both "Ann Lee" and "Dan Ray". A list of any other type throws.
        /// </summary>
        private object GetSearchedResults(object assignableUsers, string searchText)
        {
            searchText = searchText.ToLowerInvariant();

            if (!(assignableUsers is List<AssignableUser> model))
                throw new Exception("GetSearchedResults Needs AssignableUser List Type");

            var results = model.Where(x => x.FirstName.ToLowerInvariant().Contains(searchText) ||
                                           x.LastName.ToLowerInvariant().Contains(searchText)).ToList();

            return results;
        }

        /// <summary>
        /// Callback from the approver pick list. ApprovalList is rebuilt from the selected ids in
        /// the order given, while the shown Approvals are sorted by display name. The team-member
        /// release rule is recomputed from the selected users.
        /// </summary>
        private void GetSelectedApprovals(List<int> selectedUserIds, object receivedObject)
        {
            if (receivedObject is List<AssignableUser> users)
            {
                var selectedUsers = users
                    .Where((x) => selectedUserIds.Contains(x.UserOId)).OrderBy(u => u.DisplayName).ToList();
                _isContractorSelectedForApproval = selectedUsers.Any(x => x.CoConUserType == UserType.ProjectTeamMember);
                _changeOrderDetailsToSave.ApprovalList = selectedUserIds.Select((selectedUserId) =>
                    new ChangeOrderApproval
                    {
                        UserOId = selectedUserId
                    }).ToList();
                Approvals = new ObservableRangeCollection<SelectableUserDisplayModel>(selectedUsers
                    .Select(x => x.GetSelectableUserDisplayModel()));
            }
        }

        /// <summary>
        /// Callback from the recipient pick list. The saved list and the shown list both hold only
        /// users found in the fetched list whose ids were selected, sorted by display name.
        /// </summary>
        private void UpdateNotificationRecipients(List<int> selectedUserIds, object receivedObject)
        {
            if (!(receivedObject is List<AssignableUser> users)) return;
            
            var notificationRecipients = users
                .Where((x) => selectedUserIds.Contains(x.UserOId)).OrderBy(u => u.DisplayName).ToList();

            _changeOrderDetailsToSave.NotificationRecipients = notificationRecipients;
            NotificationRecipients = new ObservableRangeCollection<SelectableUserDisplayModel>(notificationRecipients
                .Select(x => x.GetSelectableUserDisplayModel()));
        }

        /// <summary>
        /// Notification candidates are the project's contractor and client users followed by every
        /// trade partner with a non-empty email. The two lists are appended as they are, with no
        /// step that removes users found in both.
        /// </summary>
        private async Task<List<AssignableUser>> GetAssignableUsersForNotifications(int secondsToRefresh)
        {
            var contractorAndClientProjectUsers =
                await _contractorListServiceRepo.GetProjectContractorAndClientAssignableUsers(secondsToRefresh,
                    _currentProjectHelper.ProjectId);
            
            var usersForNotifications = await _contractorListServiceRepo.GetAssignableUsersList(secondsToRefresh);
            usersForNotifications = usersForNotifications.Where(x =>
                x.CoConUserType == UserType.TradePartner && !x.Email.IsEmpty()).ToList();
            
            var listToReturn = new List<AssignableUser>();
            listToReturn.AddRange(contractorAndClientProjectUsers);
            
            listToReturn.AddRange(usersForNotifications);
            
            return listToReturn;
        }

        /// <summary>
        /// Returns the list cached at load time; the refresh seconds the display page passes in are
        /// ignored.
        /// </summary>
        private async Task<List<ChangeOrder>> GetOtherApprovedChangeOrders()
        {
            await Task.CompletedTask;
            return _otherApprovedChangeOrders;
        }

        /// <summary>
        /// Shows each change order as its name with its total amount as decoration text; any other
        /// input type gives an empty list.
        /// </summary>
        private List<SelectableItemDisplayModel> GetChangeOrderDisplayModelList(object response)
        {
            var listToReturn = new List<SelectableItemDisplayModel>();
            if (!(response is List<ChangeOrder> changeOrders)) return listToReturn;

            listToReturn.AddRange(changeOrders.Select(i => new SelectableItemDisplayModel
            {
                Description = i.Name,
                DecorationText = i.TotalAmount
            }));
            return listToReturn;
        }

        /// <summary>
        /// The checks run in this order, and the first match wins. A validation error with no codes
        /// shows the default error. Lost view-financials permission sends both the list and the
        /// overview a refresh flag and returns to the overview.
        /// </summary>
        private async Task ProcessUpdateChangeOrderResponseAsync(OperationResult operationalResult,
            bool shouldReleaseChangeOrder)
        {
            if (operationalResult.ValidationError && !operationalResult.ValidationErrorList.Any())
            {
                var defaultErrorMessage = _validationHelper.GetDefaultErrorMessage();
                await DisplayMessage(defaultErrorMessage.Title, defaultErrorMessage.Content,
                    GetTranslation("Ok"));
                return;
            }

            if (operationalResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.UserLostViewFinancialsPermissions))
            {
                NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                    IChangeOrderListPageViewModel>(true);
                NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                    IProjectOverviewPageViewModel>(true);
                await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation, false);
                return;
            }

            if (!operationalResult.ValidationError && !shouldReleaseChangeOrder)
            {
                LogEvent("ChangeOrderSavedAsDraft");
            }

            // && binds tighter than ||, so this means a successful draft save, or a change order
            // that no longer exists, or lost edit permission. Each case refreshes the list and
            // pops back to it.
            if (!operationalResult.ValidationError && !shouldReleaseChangeOrder || operationalResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.ChangeOrderDoesNotExist) || 
                operationalResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.UserLostEditFinancialsPermissions))
            {
                NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                    IChangeOrderListPageViewModel>(true);
                await NavigationHelper.PopAsync(Navigation, false);
                return;
            }

            // A successful release replaces this page with the details of the returned ItemId, so
            // Back does not return to the editor.
            if (!operationalResult.ValidationError && shouldReleaseChangeOrder)
            {
                LogEvent("ChangeOrderReleased");
                await NavigateToChangeOrderDetails(operationalResult.ItemId);
                return;
            }

            // If the change order was already released, its details are opened using the id held
            // by the working copy. Any other error code falls through every branch and leaves the
            // page as it is, without a message.
            if (operationalResult.ValidationError && operationalResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.ChangeOrderAlreadyReleased))
            {
                await NavigateToChangeOrderDetails(_changeOrderDetailsToSave.ChangeOrderOId);
            }
        }

        /// <summary>
        /// Success pops the page; any validation error shows only the default error message.
        /// </summary>
        private async Task ProcessClearAndChangeOrderLineItemChoicesResponseAsync(OperationResult operationResult)
        {
            if (!operationResult.ValidationError)
            {
                await NavigationHelper.PopAsync(Navigation, false);
            }
            else
            {
                var defaultErrorMessage = _validationHelper.GetDefaultErrorMessage();
                await DisplayMessage(defaultErrorMessage.Title, defaultErrorMessage.Content,
                    GetTranslation("Ok"));
            }
        }

        /// <summary>
        /// Marks the change order list for refresh and then swaps this page for the details page of
        /// the given id.
        /// </summary>
        private async Task NavigateToChangeOrderDetails(int changeOrderId)
        {
            var changeOrderDetailDataTransfer = new ChangeOrderDetailsPageDataTransfer()
            {
                ChangeOrderId = changeOrderId
            };

            NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                IChangeOrderListPageViewModel>(true);
            await NavigationHelper.NavigateAndRemovePreviousAsync<IChangeOrderDetailsPageViewModel>(
                Navigation, changeOrderDetailDataTransfer);
        }

        /// <summary>
        /// The shared multi-select page is driven entirely by the delegates given here: it fetches
        /// users, converts and searches them, and hands the final selection to
        /// GetSelectedApprovals. The current approvers start out selected.
        /// </summary>
        private async Task NavigateToSelectableApprovalsPageAsync()
        {
            var dataTransfer = new DefaultOneRowMultiSelectableItemsListPageDataTransfer
            {
                SelectedItems = _changeOrderDetailsToSave.ApprovalList.Select(x => x.UserOId).ToList(),
                ServiceCallMethod = async (secondsToRefresh) =>
                    await _changeOrderServiceRepository.GetAssignableUsersForChangeOrderApprovals(
                        _currentProjectHelper.ProjectId),
                DisplayModelConversionMethod = GetSelectableUserDisplayModel,
                SearchMethod = GetSearchedResults,
                IsSearchEnabled = true,
                PageTitle = GetTranslation("SelectPeopleForApproval"),
                GetUpdatedSelectedItemsMethod = GetSelectedApprovals
            };

            await NavigationHelper.NavigateAsync<IDefaultOneRowMultiSelectableItemsListPageViewModel>(
                Navigation, dataTransfer);
        }

        /// <summary>
        /// Same pick-list setup as for approvals, but candidates come from
        /// GetAssignableUsersForNotifications, and the result goes to UpdateNotificationRecipients.
        /// </summary>
        private async Task NavigateToNotificationRecipientsPageAsync()
        {
            var dataTransfer = new DefaultOneRowMultiSelectableItemsListPageDataTransfer
            {
                SelectedItems = _changeOrderDetailsToSave.NotificationRecipients.Select(x => x.UserOId).ToList(),
                ServiceCallMethod = async (secondsToRefresh) =>
                    await GetAssignableUsersForNotifications(secondsToRefresh),
                DisplayModelConversionMethod = GetSelectableUserDisplayModel,
                SearchMethod = GetSearchedResults,
                IsSearchEnabled = true,
                PageTitle = GetTranslation("SelectPeopleToBeNotified"),
                GetUpdatedSelectedItemsMethod = UpdateNotificationRecipients
            };

            await NavigationHelper.NavigateAsync<IDefaultOneRowMultiSelectableItemsListPageViewModel>(
                Navigation, dataTransfer);
        }

        /// <summary>
        /// Read-only list of the cached approved change orders. Search is off and selecting a row
        /// does not close the page.
        /// </summary>
        private async Task NavigateToOtherApprovedChangeOrdersPageAsync()
        {
            var dataTransfer = new DefaultOneRowDisplayListPageDataTransfer
            {
                ServiceCallMethod = async (u) => await GetOtherApprovedChangeOrders(),
                DisplayModelConversionMethod = GetChangeOrderDisplayModelList,
                IsSearchEnabled = false,
                PageTitle = $"{GetTranslation("OtherApprovedCamelCase")} {_currentProjectHelper.ProjectChangeOrdersPluralName}",
                ShouldPopOutAfterSelect = false,
                ProjectCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol
            };

            await NavigationHelper.NavigateAsync<IDefaultOneRowDisplayListPageViewModel>(
                Navigation, dataTransfer);
        }

        private async Task NavigateToAddEditSelectionPageAsync()
        {
            await NavigationHelper.NavigateAsync<IAddEditSelectionPageViewModel>(Navigation);
        }

        private async Task NavigateToAddExtraChargePageAsync(bool isFromExtraChargeFee, ChangeOrderExtraChargeState state)
        {
            // The working copy itself is passed, not a new object, and the extra-charge page
            // reports back through ReceiveData.
            var transferDataToSend = new ChangeOrderExtraChargePageDataTransfer
            {
                IsFromExtraChargeFee = isFromExtraChargeFee,
                ExtraChargeState = state,
                ChangeOrderDetails = _changeOrderDetailsToSave
            };

            await NavigationHelper.NavigateAsync<ICOAddEditExtraChargePageViewModel>(
                Navigation, transferDataToSend);
        }

        /// <summary>
        /// Asks for confirmation first, and cancelling does nothing. Lost edit permission returns
        /// to the project overview. Any other result refreshes the list and pops. Exceptions are
        /// shown to the user and logged.
        /// </summary>
        private async Task DeleteDraftChangeOrderAsync()
        {
            try
            {
                var deleteLineItemConfirmation = await ConfirmAsync(GetTranslation("Delete") + "?",
                    string.Format(GetTranslation("Delete_ChangeOrder_MessageBody"), _currentProjectHelper.ProjectChangeOrderSingularName), GetTranslation("Confirm"), GetTranslation("Cancel"));

                if (!deleteLineItemConfirmation) return;

                var deleteChangeOrderOperationResult =
                    await _changeOrdersService.DeleteChangeOrderAsync(_dataTransfer.ChangeOrderId,
                        _currentProjectHelper.ProjectId);
                if (deleteChangeOrderOperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.UserLostEditFinancialsPermissions))
                {
                    NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                        IProjectOverviewPageViewModel>(true);
                    await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation, false);
                    return;
                }

                NavigationHelper.SendDataToModel<IAddEditChangeOrderPageViewModel,
                    IChangeOrderListPageViewModel>(true);
                await NavigationHelper.PopAsync(Navigation, false);
            }
            catch (Exception e)
            {
                var validationModel = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(validationModel.Title, validationModel.Content);
                LogException(e);
            }
        }

        /// <summary>
        /// Dispatches on the sending page type T. A new line item from the selection page is added
        /// and the list is sorted again before display and totals are refreshed. Details from the
        /// extra-charge page only trigger a new total calculation.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IAddEditSelectionPageViewModel) &&
                dataToReceive is ChangeOrderLineItem newLineItem)
            {
                _changeOrderDetailsToSave.ChangeOrderLineItemList.Add(newLineItem);
                _changeOrderDetailsToSave.ChangeOrderLineItemList = _changeOrderDetailsToSave.ChangeOrderLineItemList.OrderBy(x => x.Category).ThenBy(x => x.Name).ToList();
                SetupLineItemsToDisplay(_changeOrderDetailsToSave.ChangeOrderLineItemList);
                CalculateAndUpdateTotals(_changeOrderDetailsToSave);
            }
            
            if (typeof(T) == typeof(ICOAddEditExtraChargePageViewModel) && 
                dataToReceive is ChangeOrderDetails changeOrderDetails)
            {
               CalculateAndUpdateTotals(changeOrderDetails);
            }
        }

        /// <summary>
        /// Validation happens before anything is sent. An early return on invalid input still runs
        /// the finally block, so the busy state is cleared on every path, including exceptions.
        /// </summary>
        private async Task UpdateChangeOrderAsync(bool shouldReleaseChangeOrder)
        {
            try
            {
                IsBusy = true;
                LoadCompleted = false;
                var isValidChangeOrder = await ValidateChangeOrderAsync(shouldReleaseChangeOrder);
                if (!isValidChangeOrder) return;
                // The filtered list replaces the field, so a second save attempt after an error
                // sends the same filtered set.
                _mediaAttachmentsToSave =
                    _mediaAttachmentsToSave.Where(x => x.UserFileOId == -1).ToList();

                OperationResult operationalResult =
                    await _changeOrdersService.UpdateChangeOrder(_currentProjectHelper.ProjectId,
                        _changeOrderDetailsToSave, _mediaAttachmentsToSave, shouldReleaseChangeOrder);


                await ProcessUpdateChangeOrderResponseAsync(operationalResult, shouldReleaseChangeOrder);
            }
            catch (Exception e)
            {
                var exceptionErrorMessage = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(exceptionErrorMessage.Title, exceptionErrorMessage.Content,
                    GetTranslation("Ok"));
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        /// <summary>
        /// Collects every failing rule before showing one combined message. A blank name gives the
        /// title error, and a release without a team-member approver adds the approver error.
        /// Android shows the message through the custom alert helper and other platforms use the
        /// standard dialog.
        /// </summary>
        private async Task<bool> ValidateChangeOrderAsync(bool shouldReleaseChangeOrder)
        {
            var validationErrorCodes = new List<int>();
            if (_changeOrderDetailsToSave.Name.IsBlank())
            {
                validationErrorCodes.Add(Constants.PresentationConstants.ErrorCodes.ChangeOrderTitleRequired);
            }
            if (shouldReleaseChangeOrder && !_isContractorSelectedForApproval)
            {
                validationErrorCodes.Add(Constants.PresentationConstants.ErrorCodes.ReleasingChangeOrderRequiresAtleastOneBuilderUserApprovalSelection);
            }

            if (!validationErrorCodes.Any()) return true;
            var validationModel = _validationHelper.GetChangeOrderValidationErrorModel(validationErrorCodes,
                    _currentProjectHelper.ProjectChangeOrdersPluralName, shouldReleaseChangeOrder);

            if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.Android)
            {
                await _customAlertHelper.DisplayCustomAlertAsync(CustomAlertTextAlignType.NotSet, validationModel.Title,
                    validationModel.Content, GetTranslation("Ok"));
            }
            else
            {
                await DisplayMessage(validationModel.Title, validationModel.Content, GetTranslation("Ok"));
            }

            return false;
        }

        /// <summary>
        /// Line items with id -1 identify selections created from this change order. With none,
        /// cancelling just pops. Otherwise the user chooses to keep the selections with their
        /// choices, to clear the choices, or, when allowed, to delete them.
        /// </summary>
        private async Task CancelSaveAsync()
        {
            var selectionsToUpdate = _changeOrderDetailsToSave.ChangeOrderLineItemList
                .Where(x => x.ChangeOrderLineItemId == -1)
                .Select(x => x.SelectionItemOId).ToList();

            if (!selectionsToUpdate.Any())
            {
                await NavigationHelper.PopAsync(Navigation, false);
                return;
            }

            var deleteSelectionItemsText = GetTranslation("DeleteSelections");
            var clearLineItemChoices = GetTranslation("Keepselectionsandclearthechoicesmade");
            var keepSelectionsWithChoices = GetTranslation("Keepselectionswithchoicesmade");
            var cancelChangeOrderOptionsToShow = new List<string>
            {
                keepSelectionsWithChoices, clearLineItemChoices
            };

            try
            {
                // Delete is offered only when none of the selections has attached files or
                // comments.
                var canDeleteSelectionItems = await CanDeleteSelectionItems(selectionsToUpdate);
                if (canDeleteSelectionItems)
                    cancelChangeOrderOptionsToShow.Add(deleteSelectionItemsText);

                var selectedOption = await DisplayActionSheet(string.Format(GetTranslation("SelectionsWereCreatedFromThisChangeOrder"), _currentProjectHelper.ProjectChangeOrderSingularName), cancelChangeOrderOptionsToShow.ToArray());

                // The action sheet returns the translated Cancel text when it is dismissed, which
                // leaves the page open.
                if (selectedOption == GetTranslation("Cancel")) return; 
                
                if (selectedOption == keepSelectionsWithChoices)
                {
                    await NavigationHelper.PopAsync(Navigation, false);
                    return;
                }
                
                LoadCompleted = false;
                IsBusy = true;

                // The two flags come straight from the choice: clear gives (true, false) and
                // delete gives (false, true). Keep never reaches this call.
                var operationResult =
                    await _changeOrdersService.ClearChoiceAndDeleteChangeOrderLineItems(
                        _currentProjectHelper.ProjectId,
                        _changeOrderDetailsToSave.ChangeOrderOId,
                        selectionsToUpdate, selectedOption == clearLineItemChoices,
                        selectedOption == deleteSelectionItemsText);

                await ProcessClearAndChangeOrderLineItemChoicesResponseAsync(operationResult);
            }
            catch (Exception e)
            {
                var exceptionErrorMessage = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(exceptionErrorMessage.Title, exceptionErrorMessage.Content,
                    GetTranslation("Ok"));
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sets and clears the busy flags itself around the check, so they are off while the action
        /// sheet is shown. A service exception passes up to CancelSaveAsync's handler.
        /// </summary>
        private async Task<bool> CanDeleteSelectionItems(List<int> selectionIdList)
        {
            var containsAttachedFilesOrComments = false;
            try
            {
                LoadCompleted = false;
                IsBusy = true;
                containsAttachedFilesOrComments = await _specsAndSelectionsService.CheckIfSelectionsContainAttachedFilesOrComments(_currentProjectHelper.ProjectId, selectionIdList);
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }

            return !containsAttachedFilesOrComments;
        }

        #region explicit interface properties and methods

        /// <summary>
        /// Exposes the base IsBusy through the navigating interface so navigation code can read and
        /// set the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        #endregion
    }
}
