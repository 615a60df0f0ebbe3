/*
 * Runs the create and edit screen for one purchase order and sends it to the purchase order
 * service as a draft or a released order. The editable properties write straight through into the
 * shared `_purchaseOrderDetails` model, so that model is the single source of what gets validated
 * and saved. A full load either fetches an existing order or starts a blank one, then pushes the
 * model into the UI through the `Set...` helpers and the display-list builders. Before each
 * navigation to a child page, `BlockExecutingAppearingCommand` is raised so the return trip keeps
 * in-memory edits. Child pages hand results back through `ReceiveData` or callbacks, and these
 * mutate the model before the UI is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using MvvmHelpers;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Constants;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    /// <summary>
    /// Implements `IAddEditPurchaseOrderPageViewModel`, and other pages address it by that
    /// interface when they call `SendDataToModel` and `ReceiveData`. Navigation, dialogs, busy
    /// state and error handling come from `NavigatingViewModel`.
    /// </summary>
    public class AddEditPurchaseOrderPageViewModel : NavigatingViewModel, IAddEditPurchaseOrderPageViewModel
    {
        #region class lvl fields

        private string _pageTitle;
        private string _purchaseOrderTitle;
        private string _scopeOfWork;
        private string _inclusions;
        private string _exclusions;
        private string _termsAndConditions;
        private string _internalNotes;
        private int _purchaseOrderId;
        private string _userCurrencySymbol;

        #endregion class lvl fields

        #region backing fields

        /// <summary>
        /// Arguments from the page that opened this one: whether the order is new, its id and
        /// number, and defaults such as terms and the signature setting. Set through
        /// `TransferredData`, and read on every load, so it must be set before `Load` runs.
        /// </summary>
        private AddEditPurchaseOrderDataTransfer _purchaseOrderDataTransfer;
        private readonly IPurchaseOrderService _purchaseOrderService;
        /// <summary>
        /// The model that is validated and saved. Many property setters write into it, so it must
        /// never be null; the constructor creates an empty one. A full load replaces it with the
        /// fetched details or a fresh instance.
        /// </summary>
        private PurchaseOrderDetails _purchaseOrderDetails;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IContractorListServiceRepository _contractorListServiceRepository;
        private AssignableUser _tradePartner;
        private bool _isTradePartnerAssigned;
        private bool _shouldUpdateSendByEmail;
        private bool _shouldUpdateSignatureToAccept;
        private bool _isTradePartnerWithEmailEnabled;
        private long _purchaseOrderNumber;
        /// <summary>
        /// True while a full load is in progress. `SetIssuedToUIElementsAsync` reads it to choose
        /// between the order's saved email and signature flags and defaults derived from the trade
        /// partner.
        /// </summary>
        private bool _isFirstLoad;
        private bool _isPurchaseOrderPrefixFeatureEnabled;
        private string _purchaseOrderPrefix;
        private bool _isIssuedToEnabled;
        private bool _isVariancePO;
        private bool _isVariancePoEmpty;
        private bool _isDeleteDraftButtonVisible;
        private bool _isPONotificationsEnabled;

        private SelectableItemDisplayModel _purchaseOrderVarianceDisplayModel;

        private readonly IFileDownloadService _fileDownloadService;
        private readonly IShareFileService _shareFileService;
        private readonly IValidationHelper _validationHelper;
        private readonly ICustomAlertHelper _customAlertHelper;
        /// <summary>
        /// Backs `IsReleaseButtonVisible`; it is set from `CanUserEditFinancials` either in the
        /// transferred data or in the service response.
        /// </summary>
        private bool _canUserReleasePurchaseOrder;
        private ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> _photosDisplayList;
        private ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> _lineItemsDisplayList;
        private ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> _filesDisplayList;
        private ObservableRangeCollection<SelectableUserDisplayModel> _notificationRecipients;

        #endregion backing fields

        #region bool properties

        public AssignableUser TradePartner
        {
            get => _tradePartner;
            set
            {
                _tradePartner = value;
                OnPropertyChanged();
            }
        }

        public bool IsTradePartnerWithEmailEnabled
        {
            get => _isTradePartnerWithEmailEnabled;
            set
            {
                _isTradePartnerWithEmailEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsTradePartnerAssigned
        {
            get => _isTradePartnerAssigned;
            set
            {
                _isTradePartnerAssigned = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides raising change notification, the setter copies the value into
        /// `SendEmailToContractorPartner` on the model. Assigning it in `ResetUIAsync` or
        /// `SetIssuedToUIElementsAsync` therefore also changes what would be saved.
        /// </summary>
        public bool ShouldUpdateSendByEmail
        {
            get => _shouldUpdateSendByEmail;
            set
            {
                _shouldUpdateSendByEmail = value;
                _purchaseOrderDetails.SendEmailToContractorPartner = _shouldUpdateSendByEmail;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors the value into `RequireSignatureToAccept` on the model, so the UI toggle and the
        /// saved flag stay in step.
        /// </summary>
        public bool ShouldUpdateSignatureToAccept
        {
            get => _shouldUpdateSignatureToAccept;
            set
            {
                _shouldUpdateSignatureToAccept = value;
                _purchaseOrderDetails.RequireSignatureToAccept = _shouldUpdateSignatureToAccept;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Writes `IsVariance` to the model. Setting false also calls
        /// `ResetAssociatedPurchaseOrder`, which clears any chosen associated order back to -1 and
        /// an empty name. The UI can therefore not keep a stale association once variance is turned
        /// off.
        /// </summary>
        public bool IsVariancePO
        {
            get => _isVariancePO;
            set
            {
                _isVariancePO = value;
                _purchaseOrderDetails.IsVariance = _isVariancePO;

                if (!_isVariancePO)
                {
                    ResetAssociatedPurchaseOrder();
                }

                OnPropertyChanged();
            }
        }

        public bool IsVariancePoEmpty
        {
            get => _isVariancePoEmpty;
            set
            {
                _isVariancePoEmpty = value;
                OnPropertyChanged();
            }
        }

        public bool IsDeleteDraftButtonVisible
        {
            get => _isDeleteDraftButtonVisible;
            set
            {
                _isDeleteDraftButtonVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter and setter use `_canUserReleasePurchaseOrder`, so the release button's
        /// visibility and that field always agree.
        /// </summary>
        public bool IsReleaseButtonVisible
        {
            get => _canUserReleasePurchaseOrder;
            set
            {
                _canUserReleasePurchaseOrder = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each text setter from here down to `InternalNotes` mirrors its value into the matching
        /// model field, for example `TermsAndConditions` into `TermsConditions` and `InternalNotes`
        /// into `Notes`.
        /// </summary>
        public string PurchaseOrderTitle
        {
            get => _purchaseOrderTitle;
            set
            {
                _purchaseOrderTitle = value;
                _purchaseOrderDetails.Title = _purchaseOrderTitle;
                OnPropertyChanged();
            }
        }

        public string ScopeOfWork
        {
            get => _scopeOfWork;
            set
            {
                _scopeOfWork = value;
                _purchaseOrderDetails.ScopeOfWork = _scopeOfWork;
                OnPropertyChanged();
            }
        }

        public string Inclusions
        {
            get => _inclusions;
            set
            {
                _inclusions = value;
                _purchaseOrderDetails.Inclusions = _inclusions;
                OnPropertyChanged();
            }
        }

        public string Exclusions
        {
            get => _exclusions;
            set
            {
                _exclusions = value;
                _purchaseOrderDetails.Exclusions = _exclusions;
                OnPropertyChanged();
            }
        }

        public string TermsAndConditions
        {
            get => _termsAndConditions;
            set
            {
                _termsAndConditions = value;
                _purchaseOrderDetails.TermsConditions = _termsAndConditions;
                OnPropertyChanged();
            }
        }

        public string InternalNotes
        {
            get => _internalNotes;
            set
            {
                _internalNotes = value;
                _purchaseOrderDetails.Notes = _internalNotes;
                OnPropertyChanged();
            }
        }

        #endregion bool properties

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Wires the injected services and builds every command. Each command wraps a private async
        /// method, so running a command only delegates to that method.
        /// </summary>
        public AddEditPurchaseOrderPageViewModel(IValidationHelper validationHelper,
            IContractorListServiceRepository contractorListServiceRepository,
            IPurchaseOrderService purchaseOrderService,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            IFileDownloadService fileDownloadService,
            IShareFileService shareFileService,
            IMediaServiceHelper mediaServiceHelper,
            ICustomAlertHelper customAlertHelper,
            INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _contractorListServiceRepository = contractorListServiceRepository;
            _currentProjectHelper = currentProjectHelper;
            _purchaseOrderService = purchaseOrderService;
            // Created before any property setter runs, because setters such as
            // `PurchaseOrderNumber` and `PurchaseOrderTitle` write into this model.
            _purchaseOrderDetails = new PurchaseOrderDetails();
            _fileDownloadService = fileDownloadService;
            _shareFileService = shareFileService;
            _customAlertHelper = customAlertHelper;
            PurchaseOrderVarianceDisplayModel = new SelectableItemDisplayModel();

            // `Load` performs the normal load, and `Retry` forces a full reload even when
            // returning from a child page.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            PhotosDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            LineItemsDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            FilesDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            NavigateToViewAddEditPurchaseOrderLineItem = BaseCommand.FromTask<Guid>(async x => await NavigateToViewAddEditPurchaseOrderLineItemAsync(x));
            NavigateToAddPurchaseOrderLineItem = BaseCommand.FromTask(async () => await NavigateToAddPurchaseOrderLineItemAsync());
            NavigateToAssigneeFilterPage = BaseCommand.FromTask<int>(async y => await NavigateToAssigneeFilterPageAsync(y));
            RemoveMedia = BaseCommand.FromTask<PurchaseOrderDetailListItemDisplayModel>(async s => await RemoveMediaAsync(s));
            NavigateToMediaUploaderPage = BaseCommand.FromTask<string>(async y => await NavigateToMediaUploaderPageAsync(y));
            HandleMediaAttachmentSelected = BaseCommand.FromTask<PurchaseOrderDetailListItemDisplayModel>(async x => await HandleMediaAttachmentSelectedAsync(x));
            NavigateToAssociatePurchaseOrderPage = BaseCommand.FromTask<int>(async y => await NavigateToAssociatePurchaseOrderPageAsync(y));

            // Saving a draft and releasing share `UpdatePurchaseOrderAsync`. The flag selects
            // draft rules and status (true) or release rules and status (false).
            SaveDraft = BaseCommand.FromTask(async () => await UpdatePurchaseOrderAsync(true));
            _validationHelper = validationHelper;

            DeleteDraftPurchaseOrder = BaseCommand.FromTask(async () => await DeleteDraftPurchaseOrderAsync());
            ReleasePurchaseOrder = BaseCommand.FromTask(async () => await UpdatePurchaseOrderAsync(false));

            NavigateToSelectableNotificationsPage = BaseCommand.FromTask(async () => await NavigateToNotificationRecipientsPageAsync());
        }

        /// <summary>
        /// Clearing the page's data reuses the same reset that a new order performs on load.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        /// <summary>
        /// Write-only entry point for navigation arguments. A value of any other type is ignored
        /// and leaves the earlier transfer in place.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (!(value is AddEditPurchaseOrderDataTransfer transferredData))
                {
                    return;
                }

                _purchaseOrderDataTransfer = transferredData;
                // Goes through the property, so the number is also written into the current model.
                // For an existing order, the load later replaces that model with the fetched one.
                PurchaseOrderNumber = _purchaseOrderDataTransfer.PurchaseOrderNumber;
                IsPurchaseOrderPrefixFeatureEnabled = _purchaseOrderDataTransfer.IsPurchaseOrderPrefixFeatureEnabled;
                // Cleared so that the next `Load` performs a full load from this transfer, rather
                // than treating the appearance as a return from a child page.
                BlockExecutingAppearingCommand = false;
                // For a new order the release permission comes from the caller. Existing orders
                // get it from the service response during load.
                if (_purchaseOrderDataTransfer.IsFromAddNewPurchaseOrder)
                {
                    IsReleaseButtonVisible = _purchaseOrderDataTransfer.CanUserEditFinancials;
                }
            }
        }

        #region OC fields

        public ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> PhotosDisplayList
        {
            get => _photosDisplayList;
            set
            {
                _photosDisplayList = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> LineItemsDisplayList
        {
            get => _lineItemsDisplayList;
            set
            {
                _lineItemsDisplayList = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> FilesDisplayList
        {
            get => _filesDisplayList;
            set
            {
                _filesDisplayList = value;
                OnPropertyChanged();
            }
        }

        public SelectableItemDisplayModel PurchaseOrderVarianceDisplayModel
        {
            get => _purchaseOrderVarianceDisplayModel;
            set
            {
                _purchaseOrderVarianceDisplayModel = value;
                OnPropertyChanged();
            }
        }

        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged();
            }
        }

        #endregion OC fields

        #region Navigation Commands

        public ICommand NavigateToViewAddEditPurchaseOrderLineItem { get; }
        public ICommand NavigateToAddPurchaseOrderLineItem { get; }
        public ICommand NavigateToMediaUploaderPage { get; }
        public ICommand DeleteDraftPurchaseOrder { get; }

        /// <summary>
        /// Mirrors into the model's `Number`. Validation rejects 0 and uses the digit count of this
        /// value in the prefix-length check.
        /// </summary>
        public long PurchaseOrderNumber
        {
            get => _purchaseOrderNumber;
            set
            {
                _purchaseOrderNumber = value;
                _purchaseOrderDetails.Number = value;
                OnPropertyChanged();
            }
        }

        public ICommand HandleMediaAttachmentSelected { get; }
        public ICommand NavigateToAssigneeFilterPage { get; }
        public ICommand RemoveMedia { get; }

        public bool IsPurchaseOrderPrefixFeatureEnabled
        {
            get => _isPurchaseOrderPrefixFeatureEnabled;
            set
            {
                _isPurchaseOrderPrefixFeatureEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors into the model's `Prefix`, whose length counts toward the 15-character limit on
        /// release.
        /// </summary>
        public string PurchaseOrderPrefix
        {
            get => _purchaseOrderPrefix;
            set
            {
                _purchaseOrderPrefix = value;
                _purchaseOrderDetails.Prefix = value;
                OnPropertyChanged();
            }
        }

        public bool IsIssuedToEnabled
        {
            get => _isIssuedToEnabled;
            set
            {
                _isIssuedToEnabled = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<SelectableUserDisplayModel> NotificationRecipients
        {
            get => _notificationRecipients;
            set
            {
                _notificationRecipients = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigateToSelectableNotificationsPage { get; }

        public bool IsPONotificationsEnabled
        {
            get => _isPONotificationsEnabled;
            set
            {
                _isPONotificationsEnabled = value;
                OnPropertyChanged();
            }
        }

        #endregion Navigation Commands

        public ICommand NavigateToAssociatePurchaseOrderPage { get; }
        public ICommand SaveDraft { get; }
        public ICommand ReleasePurchaseOrder { get; }

        /// <summary>
        /// Wraps the internal load with busy and completion flags, then titles the page for
        /// creating or editing. The title depends on `_purchaseOrderDataTransfer`, which must
        /// already be set.
        /// </summary>
        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            await LoadDataInternalAsync();

            PageTitle = _purchaseOrderDataTransfer.IsFromAddNewPurchaseOrder
                ? GetTranslation("CreatePurchaseOrder")
                : GetTranslation("EditPurchaseOrder");

            IsBusy = false;
            LoadCompleted = true;

        }

        /// <summary>
        /// Clears the block and marks a first load so the retry refetches from the service and
        /// restores the order's saved email and signature flags.
        /// </summary>
        private async Task RetryLoadDataAsync()
        {
            BlockExecutingAppearingCommand = false;

            _isFirstLoad = true;
            await LoadDataAsync();
        }

        /// <summary>
        /// Does a full load only when `BlockExecutingAppearingCommand` is false. When it is set,
        /// after coming back from a child page, the in-memory model is kept and only the UI is
        /// rebuilt from it, which picks up changes delivered by `ReceiveData` or upload callbacks.
        /// Any exception is reported through `ErrorHappened` instead of propagating.
        /// </summary>
        private async Task LoadDataInternalAsync()
        {
            try
            {
                // A new order starts from cleared fields; this only runs on a full load, so a
                // return from a child page does not wipe the user's input.
                if (_purchaseOrderDataTransfer.IsFromAddNewPurchaseOrder && !BlockExecutingAppearingCommand)
                {
                    await ResetUIAsync();
                }

                if (!BlockExecutingAppearingCommand)
                {
                    _isFirstLoad = true;
                    _purchaseOrderId = _purchaseOrderDataTransfer.PurchaseOrderId;
                    // The service is called only for an existing order with a real id. A new
                    // order, or an id of -1, gets a fresh model numbered from the transfer.
                    if (!_purchaseOrderDataTransfer.IsFromAddNewPurchaseOrder && _purchaseOrderId != -1)
                    {
                        var purchaseOrderDetailsResponse = await _purchaseOrderService.GetPurchaseOrderDetailsAsync(_purchaseOrderDataTransfer.PurchaseOrderId);
                        IsReleaseButtonVisible = purchaseOrderDetailsResponse.CanUserEditFinancials;

                        _purchaseOrderDetails = purchaseOrderDetailsResponse.PurchaseOrderDetails;
                        IsDeleteDraftButtonVisible = _purchaseOrderDetails.CanBeDeleted;
                        IsIssuedToEnabled = _purchaseOrderDetails.CanEditIssuedTo;

                        // Each loaded line item receives a fresh `POLineTempId`. `ReceiveData` and
                        // `NavigateToViewAddEditPurchaseOrderLineItemAsync` match line items by
                        // that id, and the list is then sorted by `DisplayOrder`.
                        if (_purchaseOrderDetails.PurchaseOrderLineItemsList != null)
                        {
                            _purchaseOrderDetails.PurchaseOrderLineItemsList = _purchaseOrderDetails.PurchaseOrderLineItemsList
                                .Select(c =>
                                {
                                    c.POLineTempId = Guid.NewGuid();
                                    return c;
                                })
                                .OrderBy(x => x.DisplayOrder)
                                .ToList();
                        }

                        // Attachments are ordered newest upload first, and the display lists keep
                        // that order within each group.
                        _purchaseOrderDetails.FileAttachmentList = _purchaseOrderDetails.FileAttachmentList
                          .OrderByDescending(x => x.UploadDate)
                          .ToList();
                        // The service's default signature setting is stored on the transfer
                        // object, where `SetIssuedToUIElementsAsync` reads it for both new and
                        // existing orders.
                        _purchaseOrderDataTransfer.DefaultRequireSignatureToAcceptSetting = purchaseOrderDetailsResponse.DefaultRequireSignatureToAcceptSetting;
                        IsPONotificationsEnabled = purchaseOrderDetailsResponse.IsPONotificationsEnabled;
                    }
                    else
                    {
                        // New order: `ResetUIAsync` cleared `IsReleaseButtonVisible` and
                        // `IsIssuedToEnabled`, so they are set again here from the transfer. The
                        // trade partner field is always enabled for a new order.
                        _purchaseOrderDetails = new PurchaseOrderDetails
                        {
                            PurchaseOrderId = -1,
                            Number = _purchaseOrderDataTransfer.PurchaseOrderNumber
                        };
                        IsReleaseButtonVisible = _purchaseOrderDataTransfer.CanUserEditFinancials;
                        IsIssuedToEnabled = true;
                        IsDeleteDraftButtonVisible = false;
                        IsPONotificationsEnabled = _purchaseOrderDataTransfer.IsPONotificationsEnabled;
                    }
                    // Starts the trade partner as an empty user so `SetIssuedToUIElementsAsync`
                    // compares against it and resolves the real partner from the model's
                    // `ContractorPartnerId`.
                    TradePartner = new AssignableUser();

                    PhotosDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
                    FilesDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();

                }

                // Lowered after the check so the next appearance does a full load unless a child
                // navigation raises it again.
                BlockExecutingAppearingCommand = false;

                // Runs on both full loads and returns. The text fields are pushed first, then the
                // trade partner, then the variance association, and finally the line item, file
                // and photo lists are rebuilt from the model.
                await SetUIElementsAsync();
                await SetIssuedToUIElementsAsync();
                await SetVariancePoUIElementsAsync();
                await BuildPurchaseOrderDetailDisplayListAsync();
                // Cleared only after the trade partner step has read it. Later returns from child
                // pages therefore apply trade-partner defaults rather than the saved flags.
                _isFirstLoad = false;
                ShowErrorScreen = false;
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// Empties every editable field and list. The setters write these empty values into
        /// whichever model is current, and email sending defaults to on, signature to off. Setting
        /// `IsVariancePO` to false also clears the association through its setter.
        /// </summary>
        private async Task ResetUIAsync()
        {
            _purchaseOrderId = 9999;
            PurchaseOrderTitle = string.Empty;
            ScopeOfWork = string.Empty;
            Inclusions = string.Empty;
            Exclusions = string.Empty;
            // A chained assignment: the prefix is set to empty first, and that value is then
            // assigned to `InternalNotes`. Both properties mirror into the model.
            InternalNotes = PurchaseOrderPrefix = string.Empty;
            IsTradePartnerAssigned = false;
            IsTradePartnerWithEmailEnabled = false;
            ShouldUpdateSendByEmail = true;
            ShouldUpdateSignatureToAccept = false;
            IsVariancePO = false;
            IsVariancePoEmpty = true;
            PurchaseOrderVarianceDisplayModel = new SelectableItemDisplayModel();
            TradePartner = null;
            PhotosDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            FilesDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            IsDeleteDraftButtonVisible = IsReleaseButtonVisible = IsIssuedToEnabled = false;
            LineItemsDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>();
            NotificationRecipients = new ObservableRangeCollection<SelectableUserDisplayModel>();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Opens the generic multi-select list for notification recipients. It passes the model's
        /// current recipient ids as the preselection and hands over delegates for fetching,
        /// converting, searching and receiving the final selection.
        /// </summary>
        private async Task NavigateToNotificationRecipientsPageAsync()
        {
            BlockExecutingAppearingCommand = true;

            var dataTransfer = new DefaultOneRowMultiSelectableItemsListPageDataTransfer
            {
                SelectedItems = _purchaseOrderDetails.NotificationRecipients.Select(x => x.UserOId).ToList(),
                ServiceCallMethod = async (secondsToRefresh) => await GetAssignableUsersForNotifications(secondsToRefresh),
                DisplayModelConversionMethod = GetSelectableUserDisplayModel,
                SearchMethod = GetSearchedResults,
                IsSearchEnabled = true,
                PageTitle = GetTranslation("SelectPeopleToBeNotified"),
                GetUpdatedSelectedItemsMethod = UpdateNotificationRecipients
            };

            await NavigationHelper.NavigateAsync<IDefaultOneRowMultiSelectableItemsListPageViewModel>(Navigation, dataTransfer);
        }

        /// <summary>
        /// Opens the line item page in add mode. The new item has quantity 1 and a display order
        /// one past the current count, for example 4 when three items exist, or 1 when the list is
        /// empty. The item comes back through `ReceiveData`.
        /// </summary>
        private async Task NavigateToAddPurchaseOrderLineItemAsync()
        {
            BlockExecutingAppearingCommand = true;

            var transferDataToSend = new ViewAddEditPurchaseOrderLineItemDataTransfer
            {
                PurchaseOrderLineItem = new PurchaseOrderLineItem
                {
                    Quantity = 1,
                    DisplayOrder = _purchaseOrderDetails.PurchaseOrderLineItemsList.IsEmpty() ? 1 : _purchaseOrderDetails.PurchaseOrderLineItemsList.Count + 1
                },
                IsVariancePO = _purchaseOrderDetails.IsVariance,
                LineItemState = PurchaseOrderLineItemState.Add
            };

            await NavigationHelper.NavigateAsync<IViewAddEditPurchaseOrderLineItemPageViewModel>(Navigation, transferDataToSend, true);
        }

        /// <summary>
        /// Opens the line item page in edit mode for the item whose temporary id matches. The same
        /// object from the model's list is passed, not a separate instance.
        /// </summary>
        private async Task NavigateToViewAddEditPurchaseOrderLineItemAsync(Guid selectedLineItemGuid)
        {
            BlockExecutingAppearingCommand = true;

            var lineItemDataToTransfer = _purchaseOrderDetails.PurchaseOrderLineItemsList.FirstOrDefault(x => x.POLineTempId == selectedLineItemGuid);

            var transferDataToSend = new ViewAddEditPurchaseOrderLineItemDataTransfer
            {
                PurchaseOrderLineItem = lineItemDataToTransfer,
                IsVariancePO = _purchaseOrderDetails.IsVariance,
                LineItemState = PurchaseOrderLineItemState.Edit
            };

            await NavigationHelper.NavigateAsync<IViewAddEditPurchaseOrderLineItemPageViewModel>(Navigation, transferDataToSend, true);
        }

        /// <summary>
        /// A provisional 360 panorama photo opens in the 360 viewer. Other attachments go to the
        /// shared file handling with their position among attachments whose `SpecialFileType` is
        /// `None`.
        /// </summary>
        private async Task HandleMediaAttachmentSelectedAsync(PurchaseOrderDetailListItemDisplayModel selectedMediaItem)
        {
            if(selectedMediaItem == null) return;

            var fileAttachment =
                _purchaseOrderDetails.FileAttachmentList.FirstOrDefault(
                    c => c.UserFileOId == selectedMediaItem.ItemId);

            if(fileAttachment == null) return;

            if (fileAttachment.IsPhoto && fileAttachment.SpecialFileType == SpecialFileType.IsProvisional360Panorama)
            {
                await NavigateTo360ViewerAsync(_currentProjectHelper.ProjectId, fileAttachment.UserFileOId, true);
                return;
            }

            // The index is computed within the filtered list, not the full attachment list. With
            // three attachments where the first is special, selecting the third gives index 1.
            var fileAttachmentList = _purchaseOrderDetails.FileAttachmentList
                .Where(i => i.SpecialFileType == SpecialFileType.None).ToList();

            var fileAttachmentIndex = fileAttachmentList.FindIndex(
                c => c.UserFileOId == selectedMediaItem.ItemId);

            await HandleFileAttachmentInteractionAsync((fileAttachmentIndex, fileAttachmentList), _fileDownloadService, _shareFileService);
        }

        /// <summary>
        /// Removes a photo or file from the page. It marks the model attachment whose
        /// `FileAttachmentGuid` equals the item's `MediaItemGuid` as deleted, then rebuilds that
        /// list, which leaves out deleted attachments. An item absent from the shown list is
        /// ignored.
        /// </summary>
        private async Task RemoveMediaAsync(PurchaseOrderDetailListItemDisplayModel file)
        {
            if (file.IsPhoto)
            {
                if (PhotosDisplayList.All(c => c.MediaItemGuid != file.MediaItemGuid)) return;

                var updatePhotoAttachment =
                    _purchaseOrderDetails.FileAttachmentList.FirstOrDefault(c =>
                        c.FileAttachmentGuid == file.MediaItemGuid);

                // Removal only sets `IsDeleted` on the attachment; it stays in
                // `FileAttachmentList`. The display builders filter out deleted attachments.
                if (updatePhotoAttachment != null) updatePhotoAttachment.IsDeleted = true;
                PhotosDisplayList.Clear();
                PhotosDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>(
                    GetPurchaseOrderPhotoItemsDisplayList());
            }
            else
            {
                if (FilesDisplayList.All(c => c.MediaItemGuid != file.MediaItemGuid)) return;

                var updateFileAttachment =
                    _purchaseOrderDetails.FileAttachmentList.FirstOrDefault(c =>
                        c.FileAttachmentGuid == file.MediaItemGuid);

                if (updateFileAttachment != null) updateFileAttachment.IsDeleted = true;
                FilesDisplayList.Clear();
                FilesDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>(
                    GetPurchaseOrderFileItemsDisplayList());
            }


            await Task.CompletedTask;
        }

        /// <summary>
        /// Opens the media uploader for purchase order attachments. The string argument is parsed
        /// as a `MediaType` name or number, and an unparseable value makes `Enum.Parse` throw.
        /// Uploaded files are appended to the model's attachment list by the callback and appear
        /// once the lists are rebuilt on return.
        /// </summary>
        private async Task NavigateToMediaUploaderPageAsync(string mediaType)
        {
            BlockExecutingAppearingCommand = true;

            var transferDataToSend = new MediaUploaderDataTransfer
            {
                SelectedMediaType = (MediaType)Enum.Parse(typeof(MediaType), mediaType),
                SelectedFileAssociationType = MediaAssociationType.PurchaseOrder,
                ProjectId = _currentProjectHelper.ProjectId,
                FilesUploadSuccessfullCallback = async (uploadedMediaFiles) =>
                {
                    _purchaseOrderDetails.FileAttachmentList.AddRange(uploadedMediaFiles);
                    await Task.CompletedTask;
                }
            };

            await NavigationHelper.NavigateAsync<IMediaUploaderPageViewModel>(Navigation, transferDataToSend);
        }

        /// <summary>
        /// Opens the trade partner picker. An id of 0 is sent as -1 so the picker starts with no
        /// selection. The chosen user comes back through `ReceiveData` as a new
        /// `ContractorPartnerId`.
        /// </summary>
        private async Task NavigateToAssigneeFilterPageAsync(int assigneeId)
        {
            BlockExecutingAppearingCommand = true;

            var transferDataToSend = new PurchaseOrdersFilterDataTransfer
            {
                Assignee = new SelectableItemDisplayModel { TypeId = assigneeId == 0 ? -1 : assigneeId },
                IsFromAddEditPurchaseOrderPage = true
            };

            await NavigationHelper.NavigateAsync<IPurchaseOrdersAssigneeFilterPageViewModel>(Navigation,
                transferDataToSend);
        }

        /// <summary>
        /// Opens the picker for the order this variance order is associated with, mapping 0 to -1
        /// the same way. The choice returns through `ReceiveData`.
        /// </summary>
        private async Task NavigateToAssociatePurchaseOrderPageAsync(int selectedVarianceId)
        {
            BlockExecutingAppearingCommand = true;

            if (selectedVarianceId == 0)
            {
                selectedVarianceId = -1;
            }

            await NavigationHelper.NavigateAsync<IPurchaseOrderVarianceFilterPageViewModel>(Navigation,
                selectedVarianceId);
        }


        /// <summary>
        /// Saves as a draft (true) or releases (false). It validates first, stamps the project and
        /// status, sends the model to the service, and then navigates or shows errors according to
        /// the returned validation codes. The page is busy only during the service call and its
        /// result handling.
        /// </summary>
        private async Task UpdatePurchaseOrderAsync(bool isDraftMode)
        {
            // A failed validation has already shown its message, so nothing is saved and the model
            // is left as is.
            if (!await ValidatePurchaseOrderAsync(isDraftMode)) return;

            _purchaseOrderDetails.ProjectOId = _currentProjectHelper.ProjectId;
            _purchaseOrderDetails.PurchaseOrderStatusType = isDraftMode
                ? PurchaseOrderStatusType.Draft
                : PurchaseOrderStatusType.Released;

            // Without a trade partner, email and signature are forced off on the model only; the
            // UI toggles keep their values.
            if (!IsTradePartnerAssigned)
            {
                _purchaseOrderDetails.SendEmailToContractorPartner = false;
                _purchaseOrderDetails.RequireSignatureToAccept = false;
            }

            try
            {
                IsBusy = true;
                // The stored attachment list is replaced by the attachments that have a non-empty
                // `FileAttachmentGuid`, the ones added in this session. Attachments with an empty
                // guid are no longer in the in-memory list after this point.
                _purchaseOrderDetails.FileAttachmentList = _purchaseOrderDetails.FileAttachmentList.Any()
                ? _purchaseOrderDetails.FileAttachmentList.Where(c => c.FileAttachmentGuid != Guid.Empty).ToList()
                : new List<FileAttachment>();

                // File contents are cleared before sending, so the request carries attachment
                // metadata without their data arrays.
                if (_purchaseOrderDetails.FileAttachmentList.Any())
                {
                    _purchaseOrderDetails.FileAttachmentList.ForEach(c => c.DataArray = null);
                }

                var result = await _purchaseOrderService.UpdatePurchaseOrderAsync(_purchaseOrderDetails, true);

                // Permission rejection is checked first. It takes precedence over every other code
                // and returns the user to the project overview, telling that page to refresh.
                if (result.OperationResult.ValidationErrorList.Contains(OperationResultConstants.REJECTED_DUE_TO_PERMISSIONS))
                {
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IProjectOverviewPageViewModel>(
                        true);
                    await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation);
                }
                else if (!result.OperationResult.ValidationError ||
                         result.OperationResult.ValidationErrorList.Contains(OperationResultConstants
                             .PARENT_PURCHASE_ORDER_HAS_SUBSEQUENT_REVISION))
                {
                    // Reached on success or when the only notable code is the subsequent-revision
                    // one. The purchase order list is told to refresh and this page is popped.
                    PhotosDisplayList.Clear();
                    FilesDisplayList.Clear();
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel
                    >(true);
                    await NavigationHelper.PopAsync(Navigation);
                }
                else if (result.OperationResult.ValidationErrorList.Contains(OperationResultConstants
                    .CANT_UPDATE_PURCHASE_ORDER_AFTER_TIME_PERIOD))
                {
                    // The order can no longer be edited. The refresh time is reset and the list is
                    // told to refresh. This page is replaced with the order's details page, using
                    // the id on the model.
                    LastRefreshTime = DateTime.MinValue;
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel>(
                        true);
                    await NavigationHelper.NavigateAndRemovePreviousAsync<IPurchaseOrderDetailsPageViewModel>(
                        Navigation, _purchaseOrderDetails.PurchaseOrderId);
                }
                else
                {
                    // Any other error: the list is still told to refresh and the errors are shown.
                    // Only when the sole code is the file-saving error does navigation pop back to
                    // the purchase order list.
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel>(true);
                    var validationModel = _validationHelper.GetPurchaseOrderErrorMessage(result.OperationResult.ValidationErrorList.ToList(), GetTranslation("The_Following_Errors_Occured"));
                    await DisplayMessage(validationModel.Title, validationModel.Content);
                    if (result.OperationResult.ValidationErrorList.Length == 1 && result.OperationResult.ValidationErrorList.FirstOrDefault() ==
                        Constants.PresentationConstants.ErrorCodes.ExceptionOccuredSavingFile)
                    {
                        await NavigationHelper.PopAsync<IPurchaseOrdersPageViewModel>(Navigation);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the service call are shown to the user and logged, and the page
                // stays open.
                var validationModel = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(validationModel.Title, validationModel.Content);
                LogException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes the draft after asking the user. With attachments, an action sheet offers
        /// deleting them or moving them to the project; without attachments, a plain confirmation
        /// is shown. Each known result code leads to its own navigation, and anything else is
        /// displayed.
        /// </summary>
        private async Task DeleteDraftPurchaseOrderAsync()
        {
            try
            {
                // Stays false unless the user picks the move option. Any choice other than cancel
                // or move therefore deletes the attachments along with the order.
                var moveFilesToProject = false;

                if (_purchaseOrderDetails.FileAttachmentList.Any())
                {
                    var result = await DisplayActionSheet(
                        GetTranslation("AttachedFileAndPhotos"),
                        new[]
                        {
                            GetTranslation("DeleteAttachedFileAndPhotos"),
                            GetTranslation("MoveFilesAndPhotos")
                        }
                    );

                    // The choice is matched against translated labels, so it depends on
                    // `DisplayActionSheet` returning the same translated text.
                    if (result == GetTranslation("Cancel")) return;
                    if (result == GetTranslation("MoveFilesAndPhotos"))
                    {
                        moveFilesToProject = true;
                    }
                }
                else
                {
                    var result = await ConfirmAsync(
                        "",
                        GetTranslation("DeletePurchaseOrder"),
                        GetTranslation("Confirm"),
                        GetTranslation("MessageDialog_Cancel_Label"));

                    if (!result) return;
                }

                // The order id comes from the transferred data, not from the model loaded from the
                // service.
                var deletePurchaseOrderOperationResult = await _purchaseOrderService.DeletePurchaseOrderAsync(_purchaseOrderDataTransfer.PurchaseOrderId, moveFilesToProject);

                // An empty error list means success: the list page is told to refresh and this
                // page is popped.
                if (!deletePurchaseOrderOperationResult.OperationResult.ValidationErrorList.Any())
                {
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel>(
                        true);
                    await NavigationHelper.PopAsync(Navigation);

                    return;
                }

                // The general exception code is handled like success for navigation. The list
                // refreshes and this page closes without showing a message.
                if (deletePurchaseOrderOperationResult.OperationResult.ValidationErrorList.Contains(
                   Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode))
                {
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel>(
                                          true);
                    await NavigationHelper.PopAsync(Navigation);

                    return;
                }

                // Lacking permission sends the user back to the project overview, the same as in
                // the save path.
                if (deletePurchaseOrderOperationResult.OperationResult.ValidationErrorList.Contains(
                    OperationResultConstants.REJECTED_DUE_TO_PERMISSIONS))
                {
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IProjectOverviewPageViewModel>(
                        true);
                    await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation);

                    return;
                }

                // When the files could not be moved to the project, the list is refreshed and this
                // page is replaced by the order's details page.
                if (deletePurchaseOrderOperationResult.OperationResult.ValidationErrorList.Contains(
                    OperationResultConstants.CANT_MOVE_FILES_TO_PROJECT_FILES))
                {
                    NavigationHelper.SendDataToModel<IAddEditPurchaseOrderPageViewModel, IPurchaseOrdersPageViewModel>(
                        true);
                    await NavigationHelper.NavigateAndRemovePreviousAsync<IPurchaseOrderDetailsPageViewModel>(
                        Navigation, _purchaseOrderDataTransfer.PurchaseOrderId);

                    return;
                }

                // Remaining codes are shown together, under a translated heading.
                var validationModel = _validationHelper.GetPurchaseOrderErrorMessage(deletePurchaseOrderOperationResult.OperationResult.ValidationErrorList.ToList(), GetTranslation("The_Following_Errors_Occured"));
                await DisplayMessage(validationModel.Title, validationModel.Content);
            }
            catch (Exception e)
            {
                var validationModel = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(validationModel.Title, validationModel.Content);
                LogException(e);
            }
        }

        /// <summary>
        /// Checks the model before saving. A title and a non-zero number are required in both
        /// modes. Release also requires a trade partner, a prefix plus number of at most 15
        /// characters, and complete line items. Errors are shown in one message, and the method
        /// returns false when any were found.
        /// </summary>
        private async Task<bool> ValidatePurchaseOrderAsync(bool validateToSaveDraft)
        {
            await Task.Delay(0);

            var listOfValidationErrors = new List<int>();

            if (_purchaseOrderDetails.Title.IsBlank())
            {
                listOfValidationErrors.Add(OperationResultConstants.PURCHASE_ORDER_MUST_HAVE_A_TITLE);
            }

            if (_purchaseOrderDetails.Number == 0)
            {
                listOfValidationErrors.Add(OperationResultConstants.PURCHASE_ORDER_NUMBER_CAN_NOT_BE_EMPTY);
            }

            if (!validateToSaveDraft)
            {
                if (!IsTradePartnerAssigned)
                    listOfValidationErrors.Add(OperationResultConstants
                        .PURCHASE_ORDER_MUST_HAVE_TRADE_PARTNER_ASSIGNED);

                // Length is the digit count of the number plus the prefix length. For example, a
                // 3-character prefix with a 12-digit number gives 15 and passes, while a 13-digit
                // number gives 16 and fails.
                if (PurchaseOrderNumber.ToString().Length + _purchaseOrderDetails.Prefix.Length > 15)
                    listOfValidationErrors.Add(OperationResultConstants
                        .PURCHASE_ORDER_PREFIX_AND_NUMBER_LENGTH_MUST_BE_LESS_THAN_15_CHARS);

                var lineItemValidationErrors = new List<int>();

                // With no line items, the name and cost code errors are reported up front, plus
                // the variance code error for a variance order, as if an empty line had been
                // checked.
                if (_purchaseOrderDetails.PurchaseOrderLineItemsList.IsEmpty())
                {
                    lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_NAME_CANT_BE_NULL);
                    lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_COST_CODE_CANT_BE_NULL);

                    if (IsVariancePO)
                    {
                        lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_COST_VARIANCE_CANT_BE_NULL);
                    }
                }
                else
                {
                    //Check all fields, at least one of every line item
                    foreach (var lineItem in _purchaseOrderDetails.PurchaseOrderLineItemsList)
                    {
                        // Each line item error code is added at most once, however many lines have
                        // the problem.
                        if (lineItem.Description.IsEmpty() &&
                            !lineItemValidationErrors.Contains(OperationResultConstants.LINE_ITEM_NAME_CANT_BE_NULL))
                        {
                            lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_NAME_CANT_BE_NULL);
                        }

                        // A cost code id of -1 counts as not chosen; the same convention applies
                        // to the variance code below.
                        if (lineItem.CostCodeOId == -1 &&
                            !lineItemValidationErrors.Contains(OperationResultConstants.LINE_ITEM_COST_CODE_CANT_BE_NULL)
                        )
                        {
                            lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_COST_CODE_CANT_BE_NULL);
                        }

                        // The third code can only be added for a variance order. The early exit at
                        // a count of three therefore only happens for variance orders, since other
                        // orders check every line.
                        if (IsVariancePO && lineItem.ContractorVarianceCodeId == -1 &&
                            !lineItemValidationErrors.Contains(OperationResultConstants
                                .LINE_ITEM_COST_VARIANCE_CANT_BE_NULL))
                        {
                            lineItemValidationErrors.Add(OperationResultConstants.LINE_ITEM_COST_VARIANCE_CANT_BE_NULL);
                        }

                        //Break the loop if all the error fields are not null
                        if (lineItemValidationErrors.Count == 3) break; 
                    }
                }

                listOfValidationErrors.AddRange(lineItemValidationErrors);
            }

            // The message prefix depends on the mode. Android shows a centered custom alert, and
            // other platforms use the standard dialog.
            if (listOfValidationErrors.Any())
            {
                var messagePrefix = validateToSaveDraft ? GetTranslation("Save_PO_ValidationMessageBodyPrefix") : GetTranslation("Release_PO_ValidationMessageBodyPrefix");
                var validationModel = _validationHelper.GetPurchaseOrderErrorMessage(listOfValidationErrors, messagePrefix);

                if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.Android)
                {
                    await _customAlertHelper.DisplayCustomAlertAsync(CustomAlertTextAlignType.Center, validationModel.Title, validationModel.Content, GetTranslation("Ok"));
                }
                else
                {
                    await DisplayMessage(validationModel.Title, validationModel.Content, GetTranslation("Ok"));
                }

                return false;
            }

            return true;
        }


        #region List Page data transfer helper methods

        /// <summary>
        /// Converts the fetched users for the multi-select list. Anything other than a list of
        /// `AssignableUser` gives an empty list. Users are sorted by display name, marked selected
        /// when their id is in `selectedItems`, and grouped by user type.
        /// </summary>
        private List<SelectableUserDisplayModel> GetSelectableUserDisplayModel(object response,
            List<int> selectedItems)
        {
            var dataToReturn = new List<SelectableUserDisplayModel>();

            if (!(response is List<AssignableUser> assignableUsers)) return dataToReturn;

            assignableUsers = assignableUsers.OrderBy(x => x.DisplayName).ToList();
            dataToReturn = assignableUsers.Select(user => user.GetSelectableUserDisplayModel(selectedItems.Contains(user.UserOId), GetGroupName(user.BelroVikUserType))).ToList();

            return dataToReturn;
        }
        /// <summary>
        /// Only team members and trade partners get a group heading; any other type gets an empty
        /// group name.
        /// </summary>
        private string GetGroupName(UserType userType)
        {
            switch (userType)
            {
                case UserType.TeamMember:
                    return GetTranslation("TeamMembers");
                case UserType.TradePartner:
                    return GetTranslation("TradePartners");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Called with the final selection. It keeps the fetched users whose ids were chosen,
        /// sorted by display name, and stores them on the model for saving. It also shows them
        /// without selection marks or group names, and ignores any other object type.
        /// </summary>
        private void UpdateNotificationRecipients(List<int> selectedUserIds, object receivedObject)
        {
            if (!(receivedObject is List<AssignableUser> assignableUsers)) return;

            var selectedUsers = assignableUsers
                .Where(x=>selectedUserIds.Contains(x.UserOId))
                .OrderBy(u => u.DisplayName)
                .ToList();

            _purchaseOrderDetails.NotificationRecipients = selectedUsers;
            NotificationRecipients = new ObservableRangeCollection<SelectableUserDisplayModel>(selectedUsers.Select(x => x.GetSelectableUserDisplayModel(false, "")));
        }
        /// <summary>
        /// Case-insensitive substring match on first or last name. Searching "AN" matches a user
        /// whose first or last name contains "an", and an empty search text matches everyone. Any
        /// input other than a list of `AssignableUser` throws.
        /// </summary>
        private object GetSearchedResults(object assignableUsers, string searchText)
        {
            searchText = searchText.ToLowerInvariant();

            if (!(assignableUsers is List<AssignableUser> users)) throw new Exception("GetSearchedResults Needs AssignableUser List Type");

            var dataToReturn = users.Where(x =>
                    x.FirstName.ToLowerInvariant().Contains(searchText) ||
                    x.LastName.ToLowerInvariant().Contains(searchText)).ToList();

            return dataToReturn;
        }
        /// <summary>
        /// Builds the candidate recipients. Trade partner users without an email are dropped, and
        /// the rest are followed by the project's contractor users in the Owner or ProjectManager
        /// role. The two lists are concatenated without removing duplicates, and `secondsToRefresh`
        /// is passed through to both repository calls.
        /// </summary>
        private async Task<List<AssignableUser>> GetAssignableUsersForNotifications(int secondsToRefresh)
        {

            var partnerUsersForNotifications = await _contractorListServiceRepository
                .GetAssignableTradePartnerUsers(secondsToRefresh, true);

            //filtering with email addresses
            partnerUsersForNotifications =
                partnerUsersForNotifications.Where(x => !x.Email.IsEmpty()).ToList();

            var contractorUsersWithViewFinancials = await _contractorListServiceRepository
                .GetAssignableContractorUsersWithRolesForProject(secondsToRefresh, _currentProjectHelper.ProjectId, true, 
                    new List<UserRole> {UserRole.Owner, UserRole.ProjectManager});

            var listToReturn = new List<AssignableUser>();
            listToReturn.AddRange(partnerUsersForNotifications);
            listToReturn.AddRange(contractorUsersWithViewFinancials);

            return listToReturn;
        }


        #endregion

        /// <summary>
        /// Copies the model into the bound text properties. Because those setters write back into
        /// the model, this also keeps the model and UI identical. Blank terms and conditions fall
        /// back to the default from the transfer, and the model then holds that default too.
        /// </summary>
        private async Task SetUIElementsAsync()
        {
            UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
            PurchaseOrderTitle = _purchaseOrderDetails.Title;
            ScopeOfWork = _purchaseOrderDetails.ScopeOfWork;
            Inclusions = _purchaseOrderDetails.Inclusions;
            Exclusions = _purchaseOrderDetails.Exclusions;
            TermsAndConditions = _purchaseOrderDetails.TermsConditions.IsBlank()
                ? _purchaseOrderDataTransfer.DefaultTermsAndConditions
                : _purchaseOrderDetails.TermsConditions;
            InternalNotes = _purchaseOrderDetails.Notes;
            PurchaseOrderPrefix = _purchaseOrderDetails.Prefix;

            // Recipients are shown only when notifications are enabled; otherwise the list keeps
            // its previous contents.
            if (IsPONotificationsEnabled)
            {
                NotificationRecipients = new ObservableRangeCollection<SelectableUserDisplayModel>(
                    _purchaseOrderDetails.NotificationRecipients.Select(x => x.GetSelectableUserDisplayModel(false, "")));
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Fills the trade partner section from the model's `ContractorPartnerId`. With no partner,
        /// it resets to unassigned with email on and signature off. Otherwise it looks the partner
        /// up among trade partner users and derives the email and signature toggles from the
        /// partner's email, the order's state and `_isFirstLoad`.
        /// </summary>
        private async Task SetIssuedToUIElementsAsync()
        {
            //Here is the thing:
            //Because the TP options are populated asynchronously by the service calls
            //the TradePartner field may or may not have a value when this method runs
            //so we check in order not to break anything
            if (TradePartner != null && _purchaseOrderDetails.ContractorPartnerId == TradePartner.AssigneeOId) return;

            // An id of -1 or 0 means no trade partner is assigned.
            if (_purchaseOrderDetails.ContractorPartnerId == -1 || _purchaseOrderDetails.ContractorPartnerId == 0)
            {
                IsTradePartnerAssigned = false;
                ShouldUpdateSendByEmail = true;
                ShouldUpdateSignatureToAccept = false;
                IsTradePartnerWithEmailEnabled = false;
                return;
            }

            // The user list comes from the repository under the client refresh interval. If no
            // trade partner matches the id, the method returns and leaves the flags as they were.
            var listOfAssignableUsers = await _contractorListServiceRepository
                .GetAssignableUsersList(ClientConstants.NeedsToRefreshTimeInSeconds, true);
            TradePartner = listOfAssignableUsers.FirstOrDefault(user =>
                                user.BelroVikUserType == UserType.TradePartner &&
                                user.AssigneeOId == _purchaseOrderDetails.ContractorPartnerId);

            if (TradePartner == null) return;

            IsTradePartnerAssigned = true;
            // Sending by email is possible only when the partner has a non-blank email, and the
            // signature option is only turned on together with it.
            IsTradePartnerWithEmailEnabled = !TradePartner.Email.IsBlank();

            // For a new order, email follows the partner's email availability, and signature
            // follows it combined with the default setting. For example, a partner with an email
            // and a default of true gives both on.
            if (_purchaseOrderDataTransfer.IsFromAddNewPurchaseOrder)
            {
                ShouldUpdateSendByEmail = IsTradePartnerWithEmailEnabled;
                ShouldUpdateSignatureToAccept = IsTradePartnerWithEmailEnabled && _purchaseOrderDataTransfer.DefaultRequireSignatureToAcceptSetting;
            }
            else
            {
                // On the first load of an existing order, the saved flags are restored. After a
                // partner change on return, the same defaults as for a new order apply.
                ShouldUpdateSendByEmail = _isFirstLoad
                ? _purchaseOrderDetails.SendEmailToContractorPartner
                : IsTradePartnerWithEmailEnabled;

                ShouldUpdateSignatureToAccept = _isFirstLoad
                    ? _purchaseOrderDetails.RequireSignatureToAccept
                    : IsTradePartnerWithEmailEnabled && _purchaseOrderDataTransfer.DefaultRequireSignatureToAcceptSetting;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Shows the associated order for a variance order. Assigning `IsVariancePO` from the model
        /// also clears any association when the order is not a variance order. An associated id of
        /// -1 or 0 shows the empty state.
        /// </summary>
        private async Task SetVariancePoUIElementsAsync()
        {
            IsVariancePO = _purchaseOrderDetails.IsVariance;

            if (!IsVariancePO) return;

            if (_purchaseOrderDetails.AssociatedPurchaseOrderId == -1 ||
                _purchaseOrderDetails.AssociatedPurchaseOrderId == 0)
            {
                IsVariancePoEmpty = true;
                return;
            }

            // The display model is edited in place, and `IsVariancePoEmpty` then switches the view
            // to show it.
            PurchaseOrderVarianceDisplayModel.Description = _purchaseOrderDetails.AssociatedPurchaseOrderName;
            PurchaseOrderVarianceDisplayModel.TypeId = _purchaseOrderDetails.AssociatedPurchaseOrderId;
            IsVariancePoEmpty = false;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds the line item, file and photo lists from the model. Each list is cleared and
        /// then replaced with a new collection, so bindings receive a property change as well.
        /// </summary>
        private async Task BuildPurchaseOrderDetailDisplayListAsync()
        {
            LineItemsDisplayList.Clear();
            LineItemsDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>(GetPurchaseOrderLineItemsDisplayList());

            FilesDisplayList.Clear();
            FilesDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>(GetPurchaseOrderFileItemsDisplayList());

            PhotosDisplayList.Clear();
            PhotosDisplayList = new ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel>(GetPurchaseOrderPhotoItemsDisplayList());

            await Task.CompletedTask;
        }

        /// <summary>
        /// Produces the line items in `DisplayOrder`, formatted with the currency symbol, followed
        /// by a total row holding the model's `Total` and a final add-new-item row. The list
        /// therefore always has at least two rows.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderLineItemsDisplayList()
        {
            var pOLineItemDisplayList = new List<PurchaseOrderDetailListItemDisplayModel>();

            if (!_purchaseOrderDetails.PurchaseOrderLineItemsList.IsEmpty())
            {
                pOLineItemDisplayList.AddRange(_purchaseOrderDetails.PurchaseOrderLineItemsList
                    .OrderBy(x => x.DisplayOrder)
                    .Select(x => x.GetPurchaseOrderDetailListItemDisplayModel(UserCurrencySymbol)));
            }

            pOLineItemDisplayList.AddRange(
                new List<PurchaseOrderDetailListItemDisplayModel>
                    {
                        new PurchaseOrderDetailListItemDisplayModel()
                        {
                            PrimaryText = GetTranslation("Total"),
                            PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.LineItemTotal,
                            ItemType = PurchaseOrderDetailListItemType.LineItemTotal.ToString(),
                            Amount = _purchaseOrderDetails.Total
                        }
                    }
            );

            pOLineItemDisplayList.AddRange(
                new List<PurchaseOrderDetailListItemDisplayModel>()
                {
                    new PurchaseOrderDetailListItemDisplayModel()
                    {
                        PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.AddNewLineItem
                    }
                }
            );

            return pOLineItemDisplayList;
        }
        /// <summary>
        /// Non-photo, non-deleted attachments: those with an empty `FileAttachmentGuid` are shown
        /// as files, followed by those with a guid as new media items, and lastly an add-files
        /// button.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderFileItemsDisplayList()
        {
            var fileDisplayList = new List<PurchaseOrderDetailListItemDisplayModel>();

            var fileListToDisplay = _purchaseOrderDetails.FileAttachmentList
                .Where(file => !file.IsPhoto && file.FileAttachmentGuid == Guid.Empty && !file.IsDeleted).ToList();

            if (fileListToDisplay.Any())
            {
                fileDisplayList.AddRange(fileListToDisplay
                   .Select(file => file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType.File)));
            }

            // Attachments with a guid are the ones added in this session, and their in-memory data
            // is dropped here.
            var newFileListDisplay = _purchaseOrderDetails.FileAttachmentList
               .Where(file => !file.IsPhoto && file.FileAttachmentGuid != Guid.Empty && !file.IsDeleted).ToList();

            //don't send the file content if file is being added already (has guid), dynamically load when required
            if(newFileListDisplay.Any())
            {
               newFileListDisplay.ForEach(c => c.DataArray = null);
            }
            
            if (newFileListDisplay.Any())
            {
                fileDisplayList.AddRange(newFileListDisplay
                    .Select(file => file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType
                        .NewMediaItem))
                    .ToList()
                );
            }

            // The add button's `ItemType` is "1" for files, while the photo list's button uses
            // "0".
            fileDisplayList.AddRange(
                new List<PurchaseOrderDetailListItemDisplayModel>()
                {
                    new PurchaseOrderDetailListItemDisplayModel()
                    {
                        PrimaryText = GetTranslation("AddFiles"),
                        ItemType = "1",
                        PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.AddMediaButton
                    }
                });

            return fileDisplayList;
        }
        /// <summary>
        /// Same layout as the file list, but for photos: existing photos, then photos added in this
        /// session, then an add-photos button.
        /// </summary>
        private List<PurchaseOrderDetailListItemDisplayModel> GetPurchaseOrderPhotoItemsDisplayList()
        {
            var photoDisplayList = new List<PurchaseOrderDetailListItemDisplayModel>();

            var photoListToDisplay = _purchaseOrderDetails.FileAttachmentList.Where(file =>
                file.IsPhoto && file.FileAttachmentGuid == Guid.Empty && !file.IsDeleted).ToList();

            if (photoListToDisplay.Any())
            {
                    photoDisplayList.AddRange(photoListToDisplay
                    .Select(file =>
                    file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType.File)));
            }

            var newPhotoListDisplay = _purchaseOrderDetails.FileAttachmentList.Where(file =>
                file.IsPhoto && file.FileAttachmentGuid != Guid.Empty && !file.IsDeleted).ToList();

                if (newPhotoListDisplay.Any())
            {
                    photoDisplayList.AddRange(newPhotoListDisplay
                    .Select(file => file.GetPurchaseOrderDetailListItemDisplayModel(PurchaseOrderDetailListItemType
                        .NewMediaItem)));
            }

            photoDisplayList.AddRange(
                new List<PurchaseOrderDetailListItemDisplayModel>()
                {
                    new PurchaseOrderDetailListItemDisplayModel()
                    {
                        PrimaryText = GetTranslation("AddPhotos"),
                        ItemType = "0",
                        PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.AddMediaButton
                    }
                }
            );

            return photoDisplayList;
        }

        /// <summary>
        /// Clears the association in both the UI and the model, using -1 and an empty name as the
        /// unassigned values that `SetVariancePoUIElementsAsync` checks for.
        /// </summary>
        private void ResetAssociatedPurchaseOrder()
        {
            IsVariancePoEmpty = true;
            PurchaseOrderVarianceDisplayModel = new SelectableItemDisplayModel();
            _purchaseOrderDetails.AssociatedPurchaseOrderId = -1;
            _purchaseOrderDetails.AssociatedPurchaseOrderName = string.Empty;
        }

        /// <summary>
        /// Lets other code set the refresh timestamp kept by the base class.
        /// </summary>
        public void SetLastRefreshTime(DateTime dateTime) => LastRefreshTime = dateTime;

        /// <summary>
        /// Receives results from child pages, selecting the source by the generic type and the
        /// payload type. It only mutates the model; the UI catches up on the next load, which skips
        /// the server fetch while `BlockExecutingAppearingCommand` is set.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IViewAddEditPurchaseOrderLineItemPageViewModel) &&
                dataToReceive is ViewAddEditPurchaseOrderLineItemDataTransfer data)
            {
                // On removal, the item with the matching temporary id is dropped and its total is
                // subtracted. For example, 300 minus a removed 120 gives 180.
                if (data.LineItemState == PurchaseOrderLineItemState.Remove)
                {
                    _purchaseOrderDetails.PurchaseOrderLineItemsList?.RemoveAll(x =>
                        x.POLineTempId == data.PurchaseOrderLineItem.POLineTempId);

                    _purchaseOrderDetails.Total = _purchaseOrderDetails.Total - data.PurchaseOrderLineItem.Total;

                    return;
                }
                
                // With an empty list, the returned item is simply added.
                if (_purchaseOrderDetails.PurchaseOrderLineItemsList.IsEmpty())
                {
                    _purchaseOrderDetails.PurchaseOrderLineItemsList.Add(data.PurchaseOrderLineItem);
                }
                else
                {
                    // Otherwise any item with the same temporary id is replaced by the returned
                    // one. An edited item moves to the end of the list, which is harmless because
                    // display sorts by `DisplayOrder`.
                    var lineItem = _purchaseOrderDetails.PurchaseOrderLineItemsList
                        .FirstOrDefault(c => c.POLineTempId == data.PurchaseOrderLineItem.POLineTempId);
                    
                    _purchaseOrderDetails.PurchaseOrderLineItemsList.Remove(lineItem);
                    _purchaseOrderDetails.PurchaseOrderLineItemsList.Add(data.PurchaseOrderLineItem);
                }

                // After an add or edit, the total is recomputed from every line item. For example,
                // lines of 100 and 50 with the second edited to 80 give 180.
                _purchaseOrderDetails.Total =
                    _purchaseOrderDetails.PurchaseOrderLineItemsList.Sum(total => total.Total);
            }

            // The chosen trade partner only updates `ContractorPartnerId`.
            // `SetIssuedToUIElementsAsync` sees the changed id on the next load and resolves the
            // partner.
            if (typeof(T) == typeof(IPurchaseOrdersAssigneeFilterPageViewModel) &&
                dataToReceive is SelectableUserDisplayModel assigneeFilter)
            {
                _purchaseOrderDetails.ContractorPartnerId = assigneeFilter.AssigneeId;
            }

            // Stores the chosen associated order's id and name, which
            // `SetVariancePoUIElementsAsync` then shows.
            if (typeof(T) == typeof(IPurchaseOrderVarianceFilterPageViewModel) &&
                dataToReceive is SelectableItemDisplayModel varianceFilter)
            {
                _purchaseOrderDetails.AssociatedPurchaseOrderId = varianceFilter.TypeId;
                _purchaseOrderDetails.AssociatedPurchaseOrderName = varianceFilter.Description;
            }
        }
    }
}
