/*
 * Drives a read-only details screen for one purchase order and the two status changes it allows,
 * voiding and accepting. An int id arrives through TransferredData, and the Load or Retry command
 * then calls LoadDataAsync, which fetches the order, keeps it in _purchaseOrderDetails and copies
 * its values into bindable properties and a three-group list (line items, files, photos). Every
 * navigation command and both status commands read that cached _purchaseOrderDetails, so they
 * expect at least one load to have succeeded. LastRefreshTime is the shared state: setting it to
 * DateTime.MinValue (on a new id, on a bool true from certain view models, or after some
 * status-update errors) makes the next load fetch again.
 */
using AutoMapper;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Enums.Shared;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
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
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    /// <summary>
    /// Page model for the purchase order details screen. It implements INavigatingViewModel
    /// explicitly as well, so other view models can push refresh flags into it through ReceiveData.
    /// </summary>
    public class PurchaseOrderDetailsPageViewModel : NavigatingViewModel, IPurchaseOrderDetailsPageViewModel, INavigatingViewModel
    {
        private readonly IPurchaseOrderService _purchaseOrderService;
        #region Data Members
        /// <summary>
        /// Id of the order on screen, set only by TransferredData; it is the key for the fetch, the
        /// status update, the conversation thread and the history page.
        /// </summary>
        private int _purchaseOrderId;
        private string _purchaseOrderTitle;
        private PurchaseOrderListItemDisplayModel _purchaseOrderBasicInfoDisplay;
        private readonly IMapper _mapper;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private string _inclusions;
        private string _scopeOfWork;
        private string _exclusions;
        private string _userCurrencySymbol;
        /// <summary>
        /// The most recently fetched order, with line items and attachments already re-sorted.
        /// Commands read it directly instead of the bound properties, so it stays null until the
        /// first load succeeds.
        /// </summary>
        private PurchaseOrderDetails _purchaseOrderDetails;
        private readonly IFileDownloadService _fileDownloadService;
        private readonly IShareFileService _shareFileService;
        private string _termsAndConditions;
        private string _internalNotes;
        private Comment _latestComment;
        private bool _isLatesCommentVisible;
        private string _viewCommentsText;
        private DefaultTwoRowDisplayModel _acceptanceDisplayModel;
        private bool _isAcceptanceDisplayVisible;
        private decimal _billedAmount;
        private decimal _unBilledAmount;
        private bool _isPurchaseOrderBillsEmpty;
        /// <summary>
        /// Backs CanUserVoidPurchaseOrder, not a general status-change flag; accepting has its own
        /// field below.
        /// </summary>
        private bool _canUserChangePurchaseOrderStatus;
        private readonly IValidationHelper _validationHelper;
        /// <summary>
        /// Backs PaidOrCreditUsedAmount, which holds either a paid total or a credit-used total
        /// depending on IsCredit.
        /// </summary>
        private decimal _paidAmount;
        /// <summary>
        /// Backs UnPaidOrRemainingCreditBalanceAmount, which is either the unpaid amount or the
        /// remaining credit depending on IsCredit.
        /// </summary>
        private decimal _unPaidAmount;
        private bool _isPurchaseOrderPaymentsEmpty;
        private bool _isPaymentsOrCreditSectionVisible;
        private string _paymentsOrCreditUsedSectionHeaderText;
        private string _paidOrCreditUsedLabelText;
        private string _unPaidOrBalanceRemainingLabelText;
        private string _acceptaceSignatureUrl;
        private bool _canUserAcceptPurchaseOrder;
        private bool _areNotificationRecipientsVisible;
        private string _viewNotificationsLabelText;
        private bool _hasNotificationRecipients;

        #endregion

        #region Constructors
        /// <summary>
        /// Stores the services and builds every command here, so the command properties are
        /// get-only and never change for the life of the view model.
        /// </summary>
        public PurchaseOrderDetailsPageViewModel(
            IValidationHelper validationHelper,
            IFileDownloadService fileDownloadService,
            IShareFileService shareFileService,
            ICurrentProjectHelper currentProjectHelper,
            IMapper mapper,
            IPurchaseOrderService purchaseOrderService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
        :base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _purchaseOrderService = purchaseOrderService;
            _fileDownloadService = fileDownloadService;
            _shareFileService = shareFileService;
            _validationHelper = validationHelper;

            _mapper = mapper;
            // Normal load: skipped when the last successful refresh is newer than the shared
            // refresh window in ClientConstants.
            Load = BaseCommand.FromTask(() => LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            // Retry uses a one-second window, so it fetches again unless a refresh succeeded
            // within the last second.
            Retry = BaseCommand.FromTask(() => LoadDataAsync(1));

            // Created once and only cleared and refilled later, so the page can stay bound to this
            // same collection instance.
            PurchaseOrderDetailDisplayList = new ObservableRangeCollection<Grouping<string, PurchaseOrderDetailListItemDisplayModel>>();
            NavigateToViewAddEditPurchaseOrderLineItem = BaseCommand.FromTask<PurchaseOrderDetailListItemDisplayModel>(NavigateToViewAddEditPurchaseOrderLineItemAsync);
            HandleMediaAttachmentSelected = BaseCommand.FromTask<PurchaseOrderDetailListItemDisplayModel>(HandleMediaAttachmentSelectedAsync);
            // The tuple is (index, attachment list), the same shape
            // HandleMediaAttachmentSelectedAsync builds for page files; the constructor arguments
            // are used here, not the stored fields.
            HandleCommentAttachmentSelected = BaseCommand.FromTask<(int, List<FileAttachment>)>(attachment => HandleFileAttachmentInteractionAsync(attachment, fileDownloadService, shareFileService));
            NavigateToConversationThread = BaseCommand.FromTask(NavigateToConversationThreadAsync);
            NavigateToPurchaseOrderHistory = BaseCommand.FromTask(NavigateToPurchaseOrderHistoryAsync);
            NavigateToPurchaseOrderBills = BaseCommand.FromTask(NavigateToPurchaseOrderBillsAsync);
            // Both status commands go through UpdatePurchaseOrderStatusAsync, which asks the user
            // to confirm before calling the service.
            VoidPurchaseOrder = BaseCommand.FromTask(() => UpdatePurchaseOrderStatusAsync(PurchaseOrderStatusType.Voided));
            NavigateToPurchaseOrderPayments = BaseCommand.FromTask(NavigateToPurchaseOrderPaymentsAsync);
            AcceptPurchaseOrder = BaseCommand.FromTask(() => UpdatePurchaseOrderStatusAsync(PurchaseOrderStatusType.Accepted));
            NavigateToNotificationRecipients = BaseCommand.FromTask(NavigateToNotificationRecipientsAsync);
        }
        #endregion

        #region Model Interface Implementations
        /// <summary>
        /// Write-only entry point for navigation data. Only an int is accepted, and anything else
        /// is ignored.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                //Incoming data
                //Int = PurchaseOrder Id

                if (!(value is int newPurchaseOrderId))
                    return;

                // Receiving the id already on screen changes nothing, so returning to the same
                // order keeps its loaded data and its normal refresh window.
                if (_purchaseOrderId == newPurchaseOrderId)
                    return;

                // Clears the old title at once so a different order's name is not shown while the
                // new order loads.
                PurchaseOrderTitle = string.Empty;

                _purchaseOrderId = newPurchaseOrderId;

                //Force refresh
                LastRefreshTime = DateTime.MinValue;
            }
        }
        #endregion

        #region Public Model Properties
        public string UserCurrencySymbol { get => _userCurrencySymbol; set { _userCurrencySymbol = value; OnPropertyChanged(nameof(UserCurrencySymbol)); } }
        public string PurchaseOrderTitle { get => _purchaseOrderTitle; set { _purchaseOrderTitle = value; OnPropertyChanged(nameof(PurchaseOrderTitle)); } }
        public string ScopeOfWork { get => _scopeOfWork; set { _scopeOfWork = value; OnPropertyChanged(nameof(ScopeOfWork)); } }
        public string Inclusions { get => _inclusions; set { _inclusions = value; OnPropertyChanged(nameof(Inclusions)); } }
        public string Exclusions { get => _exclusions; set { _exclusions = value; OnPropertyChanged(nameof(Exclusions)); } }
        public string TermsAndConditions { get => _termsAndConditions; set { _termsAndConditions = value; OnPropertyChanged(nameof(TermsAndConditions)); } }
        public string InternalNotes { get => _internalNotes; set { _internalNotes = value; OnPropertyChanged(nameof(InternalNotes)); } }
        public PurchaseOrderListItemDisplayModel PurchaseOrderBasicInfoDisplay { get => _purchaseOrderBasicInfoDisplay; set { _purchaseOrderBasicInfoDisplay = value; OnPropertyChanged(nameof(PurchaseOrderBasicInfoDisplay)); } }
        public ObservableRangeCollection<Grouping<string, PurchaseOrderDetailListItemDisplayModel>> PurchaseOrderDetailDisplayList { get; }
        public ICommand NavigateToViewAddEditPurchaseOrderLineItem { get; }
        public ICommand HandleMediaAttachmentSelected { get; }
        public Comment LatestComment { get => _latestComment; set { _latestComment = value; OnPropertyChanged(nameof(LatestComment)); } }
        /// <summary>
        /// Read from UserInfo on every access rather than stored, and used to format the accepted
        /// and declined dates.
        /// </summary>
        public DateFormat UserDateFormat => UserInfo.DateFormat;
        public ICommand HandleCommentAttachmentSelected { get; }
        public bool IsLatestCommentVisible { get => _isLatesCommentVisible; set { _isLatesCommentVisible = value; OnPropertyChanged(nameof(IsLatestCommentVisible)); } }
        public string ViewCommentsText { get => _viewCommentsText; set { _viewCommentsText = value; OnPropertyChanged(nameof(ViewCommentsText)); } }
        public DefaultTwoRowDisplayModel AcceptanceDisplay { get => _acceptanceDisplayModel; set { _acceptanceDisplayModel = value; OnPropertyChanged(nameof(AcceptanceDisplay)); } }
        public bool IsAcceptanceDisplayVisible { get => _isAcceptanceDisplayVisible; set { _isAcceptanceDisplayVisible = value; OnPropertyChanged(nameof(IsAcceptanceDisplayVisible)); } }
        public ICommand NavigateToPurchaseOrderHistory { get; }
        public decimal BilledAmount { get => _billedAmount; set { _billedAmount = value; OnPropertyChanged(nameof(BilledAmount)); } }
        public bool IsPurchaseOrderBillsEmpty { get => _isPurchaseOrderBillsEmpty; set { _isPurchaseOrderBillsEmpty = value; OnPropertyChanged(nameof(IsPurchaseOrderBillsEmpty)); } }
        public decimal UnBilledAmount { get => _unBilledAmount; set { _unBilledAmount = value; OnPropertyChanged(nameof(UnBilledAmount)); } }
        public ICommand NavigateToPurchaseOrderBills { get; }
        /// <summary>
        /// Only edit-financials rights plus a status that is neither Voided nor Rejected turn this
        /// on; see SetUIElementsAsync.
        /// </summary>
        public bool CanUserVoidPurchaseOrder { get => _canUserChangePurchaseOrderStatus; set { _canUserChangePurchaseOrderStatus = value; OnPropertyChanged(nameof(CanUserVoidPurchaseOrder)); } }
        public bool CanUserAcceptPurchaseOrder { get => _canUserAcceptPurchaseOrder; set { _canUserAcceptPurchaseOrder = value; OnPropertyChanged(nameof(CanUserAcceptPurchaseOrder)); } }
        public ICommand VoidPurchaseOrder { get; }
        public bool IsPaymentsOrCreditSectionVisible { get => _isPaymentsOrCreditSectionVisible; set { _isPaymentsOrCreditSectionVisible = value; OnPropertyChanged(nameof(IsPaymentsOrCreditSectionVisible)); } }
        public decimal PaidOrCreditUsedAmount { get => _paidAmount; set { _paidAmount = value; OnPropertyChanged(nameof(PaidOrCreditUsedAmount)); } }
        public decimal UnPaidOrRemainingCreditBalanceAmount { get => _unPaidAmount; set { _unPaidAmount = value; OnPropertyChanged(nameof(UnPaidOrRemainingCreditBalanceAmount)); } }
        public bool IsPurchaseOrderPaymentsOrCreditsEmpty { get => _isPurchaseOrderPaymentsEmpty; set { _isPurchaseOrderPaymentsEmpty = value; OnPropertyChanged(nameof(IsPurchaseOrderPaymentsOrCreditsEmpty)); } }
        public ICommand NavigateToPurchaseOrderPayments { get; }
        public string PaymentsOrCreditUsedSectionHeaderText { get => _paymentsOrCreditUsedSectionHeaderText; set { _paymentsOrCreditUsedSectionHeaderText = value; OnPropertyChanged(nameof(PaymentsOrCreditUsedSectionHeaderText)); } }
        public string PaidOrCreditUsedLabelText { get => _paidOrCreditUsedLabelText; set { _paidOrCreditUsedLabelText = value; OnPropertyChanged(nameof(PaidOrCreditUsedLabelText)); } }
        public string UnPaidOrBalanceRemainingLabelText { get => _unPaidOrBalanceRemainingLabelText; set { _unPaidOrBalanceRemainingLabelText = value; OnPropertyChanged(nameof(UnPaidOrBalanceRemainingLabelText)); } }
        public string AcceptaceSignatureUrl { get => _acceptaceSignatureUrl; set { _acceptaceSignatureUrl = value; OnPropertyChanged(nameof(AcceptaceSignatureUrl)); } }
        public ICommand AcceptPurchaseOrder { get; }
        public bool AreNotificationRecipientsVisible { get => _areNotificationRecipientsVisible; set { _areNotificationRecipientsVisible = value; OnPropertyChanged(nameof(AreNotificationRecipientsVisible)); } }
        public string ViewNotificationsLabelText { get => _viewNotificationsLabelText; set { _viewNotificationsLabelText = value; OnPropertyChanged(nameof(ViewNotificationsLabelText)); } }
        public bool HasNotificationRecipients { get => _hasNotificationRecipients; set { _hasNotificationRecipients = value; OnPropertyChanged(nameof(HasNotificationRecipients)); } }
        public ICommand NavigateToNotificationRecipients { get; }
        public ICommand NavigateToConversationThread { get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Wraps the real load with the busy and loading flags. The message send and the title
        /// update run even when the fetch is skipped as fresh or fails inside
        /// LoadDataInternalAsync.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            // LoadCompleted is lowered and IsBusy raised before any await, so the page shows the
            // loading state for the whole operation.
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync(secondsToRefresh);

            // Published after every load attempt so that any subscriber to this message name can
            // refresh its own chat display.
            MessagingCenter.Instance.Send(this, "UpdatePurchaseOrderDetailsPageChatDisplay");

            // Falls back to an empty title when no order has ever loaded, for example when the
            // first fetch threw.
            PurchaseOrderTitle = _purchaseOrderDetails?.DisplayName ?? string.Empty;

            LoadCompleted = true;
            IsBusy = false;
        }
        /// <summary>
        /// Fetches the order unless the last refresh is still inside the given window. Exceptions
        /// are caught and handed to ErrorHappened, so LastRefreshTime is only advanced after a
        /// fetch that succeeds.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            // Example: with secondsToRefresh = 1, a call made half a second after a successful
            // load returns here without contacting the service.
            if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                return;

            try
            {
                var response = await _purchaseOrderService.GetPurchaseOrderDetailsAsync(_purchaseOrderId);

                // A user without financial view rights is sent back to the project overview, which
                // first receives true from this page.
                if (!response.CanUserViewFinancials)
                {
                    NavigationHelper.SendDataToModel<IPurchaseOrderDetailsPageViewModel, IProjectOverviewPageViewModel>(true);
                    
                    await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation, false, false);
                }
                
                // The response object is kept as it is, and its lists are replaced with sorted
                // copies.
                _purchaseOrderDetails = response.PurchaseOrderDetails;
                // Line items are ordered by DisplayOrder ascending; this is the order of the line
                // item group and the source for finding a tapped line item.
                _purchaseOrderDetails.PurchaseOrderLineItemsList = _purchaseOrderDetails.PurchaseOrderLineItemsList.OrderBy(x => x.DisplayOrder).ToList();
                // Attachments are ordered newest upload first. The files and photos groups and the
                // viewer index all inherit this order.
                _purchaseOrderDetails.FileAttachmentList = _purchaseOrderDetails.FileAttachmentList.OrderByDescending(x => x.UploadDate).ToList();

                // Rights and the notifications setting come from the response, not from the order,
                // so they are passed in here.
                await SetUIElementsAsync(response.CanUserEditFinancials, response.IsPONotificationsEnabled);

                ShowErrorScreen = false;
                // UTC time of the last successful fetch, compared by NeedsToRefresh on the next
                // load.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // Handled by the base class; LastRefreshTime is left unchanged, so the next Load
                // or Retry fetches again.
                ErrorHappened(e);
            }

            await Task.CompletedTask;
        }
        /// <summary>
        /// Called by the base class to wipe the page; it delegates to ResetUIAsync.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }
        private async Task ResetUIAsync()
        {
            // Chained assignment sets all these text properties to empty, each still raising its
            // own change notification.
            ViewCommentsText = UserCurrencySymbol = Inclusions = Exclusions = ScopeOfWork = TermsAndConditions = InternalNotes = PaymentsOrCreditUsedSectionHeaderText = UnPaidOrBalanceRemainingLabelText = PaidOrCreditUsedLabelText = PurchaseOrderTitle = string.Empty;
            IsAcceptanceDisplayVisible = IsPurchaseOrderBillsEmpty = CanUserAcceptPurchaseOrder = IsLatestCommentVisible = false;

            BilledAmount = UnBilledAmount = 0m;
            PaidOrCreditUsedAmount = UnPaidOrRemainingCreditBalanceAmount = 0m;

            // Empties the grouped list so no line items or attachments from the previous order
            // stay bound.
            PurchaseOrderDetailDisplayList.Clear();

            await Task.CompletedTask;
        }
        /// <summary>
        /// Copies the cached order into every bindable property, then builds the acceptance row and
        /// the grouped list. BuildAcceptanceDisplay must run after IsAcceptanceDisplayVisible is
        /// set, because it reads that flag.
        /// </summary>
        private async Task SetUIElementsAsync(bool canUserEditFinancials, bool isPoNotificationsEnabled)
        {
            // The currency symbol comes from the current project, not the order; line item rows
            // are formatted with it.
            UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;

            // AutoMapper reduces the details to a basic-info object so that the same list-item
            // display model used elsewhere can be reused as the page header.
            PurchaseOrderBasicInfoDisplay = _mapper.Map<PurchaseOrderDetails, PurchaseOrderBasicInfo>(_purchaseOrderDetails).GetPurchaseOrderListItemDisplayModel();

            Inclusions = _purchaseOrderDetails.Inclusions;
            Exclusions = _purchaseOrderDetails.Exclusions;
            ScopeOfWork = _purchaseOrderDetails.ScopeOfWork;
            InternalNotes = _purchaseOrderDetails.Notes;
            TermsAndConditions = _purchaseOrderDetails.TermsConditions;

            LatestComment = _purchaseOrderDetails.LatestComment;
            // Example: with CommentCount = 3 this produces the translated label followed by "
            // (3)".
            ViewCommentsText = $"{GetTranslation("ViewAddCommentsLabelText")} ({_purchaseOrderDetails.CommentCount})";
            // The latest-comment preview is hidden when the count is zero, even if LatestComment
            // holds a value.
            IsLatestCommentVisible = _purchaseOrderDetails.CommentCount > 0;

            // Shown for a Rejected order, or for an accepted order that is not Voided. Example:
            // accepted and then voided gives false, and rejected gives true whatever IsAccepted
            // is.
            IsAcceptanceDisplayVisible = _purchaseOrderDetails.PurchaseOrderStatusType == PurchaseOrderStatusType.Rejected ||
                                         (_purchaseOrderDetails.IsAccepted && _purchaseOrderDetails.PurchaseOrderStatusType != PurchaseOrderStatusType.Voided);

            BilledAmount = _purchaseOrderDetails.BilledAmount;
            UnBilledAmount = _purchaseOrderDetails.UnBilledAmount;
            // Drives the empty state of the bills section; BilledAmount and UnBilledAmount come
            // from the server and are not summed here.
            IsPurchaseOrderBillsEmpty = _purchaseOrderDetails.PurchaseOrderBillList.IsEmpty();

            // Voiding needs edit-financials rights and is blocked once the order is Voided or
            // Rejected.
            CanUserVoidPurchaseOrder = canUserEditFinancials &&
                                  _purchaseOrderDetails.PurchaseOrderStatusType != PurchaseOrderStatusType.Voided &&
                                  _purchaseOrderDetails.PurchaseOrderStatusType != PurchaseOrderStatusType.Rejected;

            // Accepting has no rights check here. It is allowed only while the order is not yet
            // accepted and is neither Voided nor Rejected.
            CanUserAcceptPurchaseOrder = _purchaseOrderDetails.PurchaseOrderStatusType != PurchaseOrderStatusType.Voided &&
                                         !_purchaseOrderDetails.IsAccepted && 
                                         _purchaseOrderDetails.PurchaseOrderStatusType != PurchaseOrderStatusType.Rejected;

            // Visibility comes from the server flag, and IsCredit then picks every label in the
            // section between the credit wording and the payment wording.
            IsPaymentsOrCreditSectionVisible = _purchaseOrderDetails.ShouldShowPaymentsOrCreditsSection;
            PaymentsOrCreditUsedSectionHeaderText = _purchaseOrderDetails.IsCredit ? GetTranslation("Credit_Used", true) : GetTranslation("Payments", true);
            PaidOrCreditUsedLabelText = _purchaseOrderDetails.IsCredit ? GetTranslation("Credit_Used") : GetTranslation("Paid");
            UnPaidOrBalanceRemainingLabelText = _purchaseOrderDetails.IsCredit ? GetTranslation("Balance_Remaining") : GetTranslation("Unpaid");
            IsPurchaseOrderPaymentsOrCreditsEmpty = _purchaseOrderDetails.PurchaseOrderPaymentList.IsEmpty();
            PaidOrCreditUsedAmount = _purchaseOrderDetails.PaidAmountOrCreditUsed;
            UnPaidOrRemainingCreditBalanceAmount = _purchaseOrderDetails.UnPaidAmountOrRemainingBalance;
            AcceptaceSignatureUrl = _purchaseOrderDetails.AcceptSignatureFileUri;

            // The notifications label is only rebuilt when notifications are enabled, so it keeps
            // its previous text otherwise, while HasNotificationRecipients below is computed
            // either way.
            AreNotificationRecipientsVisible = isPoNotificationsEnabled;
            if (isPoNotificationsEnabled)
            {
                ViewNotificationsLabelText = $"{GetTranslation("View_Notifications")} ({_purchaseOrderDetails.NotificationRecipients.Count})";
            }

            HasNotificationRecipients = _purchaseOrderDetails.NotificationRecipients.Any();

            // Must follow the IsAcceptanceDisplayVisible assignment above, because it returns
            // early when that flag is false.
            BuildAcceptanceDisplay();

            await BuildPurchaseOrderDetailDisplayListAsync();

            await Task.CompletedTask;
        }
        /// <summary>
        /// Builds the single acceptance row. Rejected takes priority and shows the issued-to name
        /// with the declined date, while an accepted order shows either the accepting individual on
        /// behalf of the issued-to party or just the company, with the approved date.
        /// </summary>
        private void BuildAcceptanceDisplay()
        {
            // When the row is hidden, AcceptanceDisplay keeps whatever value it had before.
            if (!IsAcceptanceDisplayVisible)
                return;

            if(_purchaseOrderDetails.PurchaseOrderStatusType == PurchaseOrderStatusType.Rejected)
            {
                AcceptanceDisplay = new DefaultTwoRowDisplayModel
                {
                    PrimaryText = _purchaseOrderDetails.IssuedTo + " " + GetTranslation("Declined"),
                    ChevronText = _purchaseOrderDetails.DeclinedDate.ToString(UserDateFormat, true)
                };

                return;
            }

            // Only Individual and Company are handled; any other AcceptedByUserType leaves
            // AcceptanceDisplay unchanged.
            if (_purchaseOrderDetails.AcceptedByUserType == UserType.Individual)
            {
                AcceptanceDisplay = new DefaultTwoRowDisplayModel
                {
                    PrimaryText = _purchaseOrderDetails.AcceptedByFirstName + " " + _purchaseOrderDetails.AcceptedByLastName,
                    SecondaryText = GetTranslation("OnBehalfOf", false, true) + " " + _purchaseOrderDetails.IssuedTo,
                    ChevronText = _purchaseOrderDetails.ApprovedDate.ToString(UserDateFormat, true)
                };
            }
            else if(_purchaseOrderDetails.AcceptedByUserType == UserType.Company)
            {
                AcceptanceDisplay = new DefaultTwoRowDisplayModel
                {
                    PrimaryText = _purchaseOrderDetails.IssuedTo,
                    ChevronText = _purchaseOrderDetails.ApprovedDate.ToString(UserDateFormat, true)
                };
            }
        }
        /// <summary>
        /// Rebuilds the grouped list with exactly three groups in a fixed order: line items, files,
        /// photos. Group headers come from translations.
        /// </summary>
        private async Task BuildPurchaseOrderDetailDisplayListAsync()
        {
            // Cleared first so a reload replaces the groups instead of appending a second set.
            PurchaseOrderDetailDisplayList.Clear();

            PurchaseOrderDetailDisplayList.Add(new Grouping<string, PurchaseOrderDetailListItemDisplayModel>(GetTranslation("LineItems", true), GetPurchaseOrderLineItemsDisplayList()));
            PurchaseOrderDetailDisplayList.Add(new Grouping<string, PurchaseOrderDetailListItemDisplayModel>(GetTranslation("Files", true), GetPurchaseOrderFileItemsDisplayList()));
            PurchaseOrderDetailDisplayList.Add(new Grouping<string, PurchaseOrderDetailListItemDisplayModel>(GetTranslation("Photos", true), GetPurchaseOrderPhotoItemsDisplayList()));

            await Task.CompletedTask;
        }
        /// <summary>
        /// Maps each sorted line item to a row using the current currency symbol, then appends one
        /// total row.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderLineItemsDisplayList()
        {
            var poLineItemDisplayList = new List<PurchaseOrderDetailListItemDisplayModel>(_purchaseOrderDetails.PurchaseOrderLineItemsList.Select(x => x.GetPurchaseOrderDetailListItemDisplayModel(UserCurrencySymbol)));

            // The total row takes its Amount from the order's Total field rather than adding up
            // the rows, and it is marked LineItemTotal so the page can style it apart.
            poLineItemDisplayList.Add(new PurchaseOrderDetailListItemDisplayModel
            {
                PrimaryText = GetTranslation("Total"),
                PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.LineItemTotal, 
                ItemType = PurchaseOrderDetailListItemType.LineItemTotal.ToString(),
                Amount = _purchaseOrderDetails.Total
            });
            return poLineItemDisplayList;
        }
        /// <summary>
        /// Non-photo attachments become file rows. When there are none, a single placeholder row is
        /// returned so the files group is never empty.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderFileItemsDisplayList()
        {
            var fileList = new List<PurchaseOrderDetailListItemDisplayModel>();

            // IsPhoto splits the attachment list in two: this group takes the attachments where it
            // is false, and the photos group takes the rest.
            var pOFileList = _purchaseOrderDetails.FileAttachmentList.Where(file => !file.IsPhoto).ToList();
            if (pOFileList.Any())
            {
                fileList.AddRange(pOFileList.Select(file => file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType.File)));
            }
            else
            {
                // The placeholder has type NoAttachedFileOrPhoto and no ItemId, so a handler can
                // tell it apart from a real attachment.
                fileList.Add(new PurchaseOrderDetailListItemDisplayModel
                {
                    ItemType = GetTranslation("Files"),
                    PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.NoAttachedFileOrPhoto,
                    PrimaryText = GetTranslation("NoFilesAttachedLabel")
                });
            }
            return fileList;
        }
        /// <summary>
        /// Same pattern as the file list, for attachments where IsPhoto is true. Real photos are
        /// still tagged with the File row type, and only the placeholder differs.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderPhotoItemsDisplayList()
        {
            var photoList = new List<PurchaseOrderDetailListItemDisplayModel>();

            var pOPhotoList = _purchaseOrderDetails.FileAttachmentList.Where(file => file.IsPhoto).ToList();
            if (pOPhotoList.Any())
            {
                photoList.AddRange(pOPhotoList.Select(file => file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType.File)));
            }
            else
            {
                photoList.Add(new PurchaseOrderDetailListItemDisplayModel
                {
                    ItemType = GetTranslation("Photos"),
                    PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.NoAttachedFileOrPhoto,
                    PrimaryText = GetTranslation("NoPhotosAttachedLabel")
                });
            }
            return photoList;
        }

        /// <summary>
        /// Converter handed to the generic one-row list page. Anything other than a List of
        /// AssignableUser gives an empty list, not an exception.
        /// </summary>
        private List<SelectableUserDisplayModel> GetSelectableUserDisplayModel(object response)
        {
            var selectableListItems = new List<SelectableUserDisplayModel>();
            // Each user is converted with false and an empty string as its extra arguments.
            if (response is List<AssignableUser> users)
            {
                selectableListItems = users.Select(user => user.GetSelectableUserDisplayModel(false, "")).ToList();
            }

            return selectableListItems;
        }
        /// <summary>
        /// Opens a generic list page showing this order's notification recipients, and does nothing
        /// when there are none.
        /// </summary>
        private async Task NavigateToNotificationRecipientsAsync()
        {
            if (!_purchaseOrderDetails.NotificationRecipients.Any())
                return;

            // The service call ignores its refresh argument and returns the cached recipients
            // sorted by first name and then last name, so that page never fetches from the server.
            var dataTransfer = new DefaultOneRowDisplayListPageDataTransfer()
            {
                PageTitle = GetTranslation("Notifications"),
                ServiceCallMethod = async (secondsToRefresh) => await Task.FromResult(_purchaseOrderDetails.NotificationRecipients.OrderBy(x => x.FirstName).ThenBy(x => x.LastName).ToList()),
                DisplayModelConversionMethod = GetSelectableUserDisplayModel,
                PageType = DefaultOneRowListPageType.PurchaseOrderNotificationRecipients
            };

            await NavigationHelper.NavigateAsync<IDefaultOneRowDisplayListPageViewModel>(Navigation, dataTransfer);
        }
        /// <summary>
        /// Passes the cached payment list straight to the payments page, with a title chosen by
        /// IsCredit.
        /// </summary>
        private async Task NavigateToPurchaseOrderPaymentsAsync()
        {
            var dataTransfer = new PurchaseOrderPaymentsAndCreditsDataTransfer
            {
                PaymentOrCreditList = _purchaseOrderDetails.PurchaseOrderPaymentList,
                PageTitle = _purchaseOrderDetails.IsCredit ? GetTranslation("View_Credit_Used") : GetTranslation("View_Payments")
            };

            await NavigationHelper.NavigateAsync<IPurchaseOrderPaymentsAndCreditsPageViewModel>(Navigation, dataTransfer);
        }
        /// <summary>
        /// The bills page receives the cached bill list itself as its navigation data.
        /// </summary>
        private async Task NavigateToPurchaseOrderBillsAsync()
        {
            await NavigationHelper.NavigateAsync<IPurchaseOrderBillsPageViewModel>(Navigation, _purchaseOrderDetails.PurchaseOrderBillList);
        }
        /// <summary>
        /// Opens the line item page read-only for the tapped row. The item is matched by comparing
        /// PurchaseOrderLineId with the row's ItemId.
        /// </summary>
        private async Task NavigateToViewAddEditPurchaseOrderLineItemAsync(PurchaseOrderDetailListItemDisplayModel selectedLineItem)
        {
            // FirstOrDefault gives null when no line item has that id, and null is then passed on
            // in the transfer object.
            var lineItemDataToTransfer = _purchaseOrderDetails.PurchaseOrderLineItemsList.FirstOrDefault(x => x.PurchaseOrderLineId == selectedLineItem.ItemId);
            
            var transferDataToSend = new ViewAddEditPurchaseOrderLineItemDataTransfer
            {
                PurchaseOrderLineItem = lineItemDataToTransfer,
                IsVariancePO = _purchaseOrderDetails.IsVariance,
                LineItemState = PurchaseOrderLineItemState.ViewOnly
            };

            await NavigationHelper.NavigateAsync<IViewAddEditPurchaseOrderLineItemPageViewModel>(Navigation, transferDataToSend);
        }
        /// <summary>
        /// Opens a tapped attachment. A photo sphere goes to the 360 viewer, and any other
        /// attachment goes to the shared attachment handler together with its position in a
        /// filtered list.
        /// </summary>
        private async Task HandleMediaAttachmentSelectedAsync(PurchaseOrderDetailListItemDisplayModel selectedMediaItem)
        {
            // A null selection is ignored before any lookup, which also covers the list clearing
            // its selected item.
            if (selectedMediaItem == null)
                return;

            // The row's ItemId is matched against the attachment's UserFileOId.
            var fileAttachment = _purchaseOrderDetails.FileAttachmentList.FirstOrDefault(c => c.UserFileOId == selectedMediaItem.ItemId);

            if (fileAttachment == null)
                return;

            // If is a 360 - Navigate to 360 VIewer
            if (fileAttachment.IsPhoto && fileAttachment.SpecialFileType == SpecialFileType.PhotoSphere)
            {
                await NavigateTo360ViewerAsync(_currentProjectHelper.ProjectId, fileAttachment.UserFileOId, true);
                return;
            }

            // The viewer list holds only attachments with SpecialFileType.None, in newest-first
            // order, so the index is counted within that subset and not within the full list.
            var fileAttachmentList = _purchaseOrderDetails.FileAttachmentList.Where(i => i.SpecialFileType == SpecialFileType.None).ToList();
            // FindIndex returns -1 when the selected attachment is not in the filtered list, and
            // that -1 is passed on unchanged.
            var fileAttachmentIndex = fileAttachmentList.FindIndex(c => c.UserFileOId == selectedMediaItem.ItemId);

            await HandleFileAttachmentInteractionAsync((fileAttachmentIndex, fileAttachmentList), _fileDownloadService, _shareFileService);
        }
        /// <summary>
        /// Opens the comment thread for this order as a modal, keyed by project id and order id and
        /// titled with the current page title.
        /// </summary>
        private async Task NavigateToConversationThreadAsync()
        {
            var dataTransfer = new ConversationThreadPageDataTransfer
            {
                 CType = CommentType.PurchaseOrder,
                 ProjectId = _currentProjectHelper.ProjectId,
                 ThreadId = _purchaseOrderId,
                 ThreadName = PurchaseOrderTitle
            };

            await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer, false);
        }
        /// <summary>
        /// Opens the event history for this order. The page title is the order's display name
        /// followed by the translated word for history.
        /// </summary>
        private async Task NavigateToPurchaseOrderHistoryAsync()
        {
            var dataTransfer = new EventHistoryDataTransfer
            {
                AssociationId = _purchaseOrderId,
                AssociationType = EventAssociationType.PurchaseOrders,
                PageTitle = _purchaseOrderDetails.DisplayName + " " + GetTranslation("History")
            };

            await NavigationHelper.NavigateAsync<IEventHistoryPageViewModel>(Navigation, dataTransfer);
        }
        /// <summary>
        /// Runs after a confirmation dialog, and a cancel ends the method before the service call.
        /// Results are checked in a fixed order: lost view rights pops back to the project
        /// overview; an outdated order pops back to the orders list; success or a listed benign
        /// error reloads this page; any other error shows the message for the first error code.
        /// </summary>
        private async Task UpdatePurchaseOrderStatusAsync(PurchaseOrderStatusType purchaseOrderStatus)
        {
            try
            {
                var confirmMesageTitle = GetAlertTitleTextToShowWhenUpdatingPurchaseOrderStatus(purchaseOrderStatus);
                var confirmMessageBody = GetAlertBodyTextToShowWhenUpdatingPurchaseOrderStatus(purchaseOrderStatus);
                // Only Voided gets the void wording, and every other status gets the accept
                // wording.
                var confirmButtonText = purchaseOrderStatus == PurchaseOrderStatusType.Voided ? GetTranslation("VoidPurchaseOrder") : GetTranslation("Accept");

                var result = await ConfirmAsync(confirmMesageTitle, confirmMessageBody, confirmButtonText, GetTranslation("Cancel"));

                if (!result)
                    return;

                // Set only after the user confirms, so cancelling never shows the busy state.
                IsBusy = true;
                LoadCompleted = false;

                // The order's UpdatedDate is sent along so the service can detect that the order
                // changed since it was loaded, which is reported back as one of the outdated error
                // codes.
                var operationalResult = await _purchaseOrderService.UpdatePurchaseOrderStatusAsync(_purchaseOrderId, purchaseOrderStatus, _purchaseOrderDetails.UpdatedDate);

                // Checked first because losing view rights leaves the user nothing to see. The
                // orders list and the overview are both told to refresh before the pop.
                if (operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.UserLostViewFinancialsPermissions))
                {
                    LastRefreshTime = DateTime.MinValue;
                    NavigationHelper.SendDataToModel<IPurchaseOrderDetailsPageViewModel, IPurchaseOrdersPageViewModel>(true);
                    NavigationHelper.SendDataToModel<IPurchaseOrderDetailsPageViewModel, IProjectOverviewPageViewModel>(true);

                    await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation, false, false);
                    return;
                }

                // An outdated order sends the user back to the orders list, which is flagged to
                // refresh, instead of reloading here.
                if (operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.PurchaseOrderOutdatedRefreshPage))
                {
                    LastRefreshTime = DateTime.MinValue;
                    NavigationHelper.SendDataToModel<IPurchaseOrderDetailsPageViewModel, IPurchaseOrdersPageViewModel>(true);
                    await NavigationHelper.PopToAsync<IPurchaseOrdersPageViewModel>(Navigation, false, false);
                    return;
                }

                // No validation error means success. These specific codes are also treated as
                // harmless, since a reload shows the order's real current state.
                if (!operationalResult.OperationResult.ValidationError || 
                    operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.PurchaseOrderAlreadyVoided) ||
                    operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.PurchaseOrderAlreadyDeclined) ||
                    operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.PurchaseOrderAlreadyAccepted) ||
                    operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.UserLostEditFinancialsPermissions) || 
                    operationalResult.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.PurchaseOrderOutDatedRedirectToPODetails))
                {
                    await RefreshPurchaseOrderDetailsPage(); 
                    return;
                }

                // Only the first error code is turned into a message; any others in the list are
                // not shown.
                var validationModel = _validationHelper.GetPurchaseOrderErrorMessage(operationalResult.OperationResult.ValidationErrorList.FirstOrDefault());

                await DisplayMessage(validationModel.Title, validationModel.Content);
            }
            catch (Exception e)
            {
                // Any exception is shown to the user through the validation helper and then
                // logged; it is not rethrown.
                var validationModel = _validationHelper.GetExceptionErrorMessage(e);
                
                await DisplayMessage(validationModel.Title, validationModel.Content);
                
                LogException(e);
            }
            finally
            {
                // Runs on every path, including cancel and the navigation returns, and leaves the
                // flags idle. After a reload it sets them again, to the values LoadDataAsync
                // already set.
                LoadCompleted = true;
                IsBusy = false;
            }
        }
        /// <summary>
        /// Flags the orders list to refresh, then reloads this page with a one-second window so the
        /// fresh state is fetched.
        /// </summary>
        private async Task RefreshPurchaseOrderDetailsPage()
        {
            NavigationHelper.SendDataToModel<IPurchaseOrderDetailsPageViewModel, IPurchaseOrdersPageViewModel>(true);
            await LoadDataAsync(1);
        }
        /// <summary>
        /// Title for the confirmation dialog; any status other than Voided or Accepted gives an
        /// empty string.
        /// </summary>
        private string GetAlertTitleTextToShowWhenUpdatingPurchaseOrderStatus(PurchaseOrderStatusType statusToUpdate)
        {
            switch (statusToUpdate)
            {
                case PurchaseOrderStatusType.Voided:
                    return $"{GetTranslation("VoidPurchaseOrder")}?";
                case PurchaseOrderStatusType.Accepted:
                    return $"{GetTranslation("AcceptPurchaseOrder")}?";
                default:
                    return string.Empty;
            }
        }
        private string GetAlertBodyTextToShowWhenUpdatingPurchaseOrderStatus(PurchaseOrderStatusType statusToUpdate)
        {
            switch (statusToUpdate)
            {
                case PurchaseOrderStatusType.Voided:
                    // When the order is set to email the partner, a second translated paragraph
                    // about that email is appended after a blank line.
                    return _purchaseOrderDetails.SendEmailToContractorPartner ?
                        GetTranslation("Void_PO_MessageBody") + "\n\n" + GetTranslation("TradePartner_PoVoid_Email_MessageBody") :
                        GetTranslation("Void_PO_MessageBody");
                case PurchaseOrderStatusType.Accepted:
                    // The issued-to name is inserted into the translated template through
                    // string.Format.
                    return string.Format(GetTranslation("Accept_PO_MessageBody"), _purchaseOrderDetails.IssuedTo);
                default:
                    return string.Empty;
            }
        }

        #endregion
        #region Navigating View Model Methods
        /// <summary>
        /// Only a bool true coming from the message base or orders list view models forces the next
        /// load to fetch; anything else is ignored.
        /// </summary>
        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            if ((typeof(T) == typeof(IMessageBaseViewModel) || typeof(T) == typeof(IPurchaseOrdersPageViewModel)) && ((dataToReceive is bool b) && b))
                LastRefreshTime = DateTime.MinValue;
        }
        #endregion

        #region Bindable Command Methods
        /// <summary>
        /// Lets callers force the next Load to fetch again, whatever the refresh window.
        /// </summary>
        public void SetMinLastRefreshTime()
        {
            LastRefreshTime = DateTime.MinValue;
        }
        /// <summary>
        /// Explicit interface implementation that forwards to the base IsBusy, so navigation code
        /// reads and writes the same busy flag the page binds to.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get
            {
                return IsBusy;
            }
            set
            {
                IsBusy = value;
            }
        }
        #endregion
    }
}
