/*
 * Shows one project's purchase orders as a grouped, filterable and searchable list, and starts the
 * detail, draft-edit and add-new flows from it. A load fetches the orders through the purchase
 * order service, puts drafts last and turns them into display models in _allPurchaseOrders. The
 * selected assignee, status and variance filters narrow that list into _allFilteredPurchaseOrders.
 * The search text narrows it again into _searchResults, which is grouped by item type into
 * PurchaseOrdersDisplayList. Filtering must run before searching, because searching reads the
 * filtered list. ReceiveData takes the filter back from the filter page and clears the recorded
 * refresh time when the user returns from related pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    public class PurchaseOrdersPageViewModel : SyreRaSearchViewModel, IPurchaseOrdersPageViewModel
    {
        #region Fields

        private string _pageSubTitle;

        private readonly ICurrentProjectHelper _currentProjectHelper;
        private readonly IPurchaseOrderService _purchaseOrderService;

        /// <summary>
        /// Id of the project whose orders are held in memory; a load compares it with the current
        /// project id to decide whether the cached list can be reused. ResetUIAsync sets it to -1.
        /// </summary>
        private int _projectId;

        private string _userCurrencySymbol;
        private string _purchaseOrdersFilteredByText;

        /// <summary>
        /// Three stages of the list. Each stage may be the same list object as the one before it
        /// when no filter or search narrows it, so clearing one in place can empty the others.
        /// </summary>
        private List<PurchaseOrderListItemDisplayModel> _allPurchaseOrders;
        private List<PurchaseOrderListItemDisplayModel> _allFilteredPurchaseOrders;
        private List<PurchaseOrderListItemDisplayModel> _searchResults;

        /// <summary>
        /// The selected assignee, status and variance. It stays null until the first full load, and
        /// ReceiveData replaces it with what the filter page returns.
        /// </summary>
        private PurchaseOrdersFilterDataTransfer _filterDataTransfer;
        /// <summary>
        /// Set by ReceiveData only when a filter TypeId really changed. It lets a load that reuses
        /// cached data re-run the filters.
        /// </summary>
        private bool _hasFilterChanged;

        private bool _isPurchaseOrderListEmpty;
        private string _noPurchaseOrdersTextByProjectStatus;

        private bool _canAddPurchaseOrder;
        private string _addPurchaseOrderToolbarItemImageSource;

        private string _termsAndConditionsDefaultText;
        /// <summary>
        /// Highest existing purchase order number from the last load; the add flow proposes this
        /// value plus one.
        /// </summary>
        private long _lastPurchaseOrderNumber;
        private bool _isPurchaseOrderPrefixFeatureEnabled;

        private bool _defaultRequireSignatureToAcceptSetting;
        private bool _canUserEditFinancials;
        private bool _isPONotificationsEnabled;// Boolean which determines if sending purchase order notification is enabled to the current user, for the current company.

        #endregion

        #region Constructors and Destructors

        public PurchaseOrdersPageViewModel(IPurchaseOrderService purchaseOrderService,
                                            ICurrentProjectHelper currentProjectHelper,
                                            IAnalyticsService analyticsService,
                                            IMessageDialogService dialogService,
                                            IUserDataHelper userDataHelper,
                                            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            _purchaseOrderService = purchaseOrderService;

            // Load uses the normal refresh window, while Retry passes one second so that retrying
            // after an error almost always fetches again.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));

            PurchaseOrdersDisplayList = new ObservableRangeCollection<Grouping<string, PurchaseOrderListItemDisplayModel>>();

            _allPurchaseOrders = new List<PurchaseOrderListItemDisplayModel>();
            _searchResults = new List<PurchaseOrderListItemDisplayModel>();
            _allFilteredPurchaseOrders = new List<PurchaseOrderListItemDisplayModel>();

            RefreshPurchaseOrdersDisplayList = BaseCommand.FromTask(async () => await RefreshPurchaseOrdersDisplayListAsync());
            NavigateToPurchaseOrderDetails = BaseCommand.FromTask<PurchaseOrderListItemDisplayModel>(async x => await NavigateToPurchaseOrderDetailsAsync(x));
            NavigateToAddPurchaseOrder = BaseCommand.FromTask(async () => await NavigateToAddPurchaseOrderAsync());
        }

        public string AddPurchaseOrderToolbarItemImageSource
        {
            get => _addPurchaseOrderToolbarItemImageSource;
            set
            {
                _addPurchaseOrderToolbarItemImageSource = value;
                OnPropertyChanged(nameof(AddPurchaseOrderToolbarItemImageSource));
            }
        }

        /// <summary>
        /// Clearing the model data is delegated to ResetUIAsync, which also forgets the current
        /// project id.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        #endregion

        #region Properties

        public ICommand RefreshPurchaseOrdersDisplayList { get; }

        #region ITristateListPage<PurchaseOrderListItemDisplayModel> Implementation

        public string PageTitle => GetTranslation("PurchaseOrders", false);

        public string PageSubTitle
        {
            get => _pageSubTitle;
            set
            {
                _pageSubTitle = value;
                OnPropertyChanged(nameof(PageSubTitle));
            }
        }

        public string PurchaseOrdersFilteredByText
        {
            get => _purchaseOrdersFilteredByText;
            set
            {
                _purchaseOrdersFilteredByText = value;
                OnPropertyChanged(nameof(PurchaseOrdersFilteredByText));
            }
        }

        public ObservableRangeCollection<Grouping<string, PurchaseOrderListItemDisplayModel>> PurchaseOrdersDisplayList { get; set; }

        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }      

        public ICommand NavigateToPurchaseOrderDetails { get; }

        public ICommand NavigateToAddPurchaseOrder { get; }

        public bool IsPurchaseOrderListEmpty
        {
            get => _isPurchaseOrderListEmpty;
            set
            {
                _isPurchaseOrderListEmpty = value;
                OnPropertyChanged(nameof(IsPurchaseOrderListEmpty));
            }
        }

        public string NoPurchaseOrdersTextByProjectStatus
        {
            get => _noPurchaseOrdersTextByProjectStatus;
            set
            {
                _noPurchaseOrdersTextByProjectStatus = value;
                OnPropertyChanged(nameof(NoPurchaseOrdersTextByProjectStatus));
            }
        }

        public bool CanAddPurchaseOrder
        {
            get => _canAddPurchaseOrder;
            set
            {
                _canAddPurchaseOrder = value;
                OnPropertyChanged(nameof(CanAddPurchaseOrder));
            }
        }

        #endregion

        #endregion

        #region Reactive Loading Methods

        /// <summary>
        /// Raises the busy and loading flags around the shared loader. LoadDataInternalAsync
        /// catches errors from its loading body, so the flags are lowered after a failed load too.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync(secondsToRefresh);

            LoadCompleted = true;
            IsBusy = false;
        }

        /// <summary>
        /// Pull-to-refresh path: it forces a fetch with a one-second window and sets only
        /// IsRefreshing, not IsBusy. It then signals the details page with true.
        /// </summary>
        private async Task RefreshPurchaseOrdersDisplayListAsync()
        {
            IsRefreshing = true;

            await LoadDataInternalAsync(1);
            await SendRefreshSignalsAsync();

            IsRefreshing = false;
        }

        /// <summary>
        /// Core loader shared by Load, Retry and refresh. If the refresh window has not passed and
        /// the same project is still current, it reuses cached orders and only re-filters when the
        /// filter changed. Otherwise it fetches the list and rebuilds every stage.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                PageSubTitle = _currentProjectHelper.ProjectName;
                UserCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;
                // False after a project switch or after ResetUIAsync set _projectId to -1, unless
                // the current project id happens to be -1.
                bool isProjectIdInMemory = _projectId == _currentProjectHelper.ProjectId;

                // Cache path: no service call and LastRefreshTime is left unchanged. The filters
                // are applied again only when ReceiveData reported a real change, and the flag is
                // cleared right after so the next cached load skips filtering.
                if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)) && isProjectIdInMemory)
                {
                    if (_hasFilterChanged)
                    {
                        await FilterPurchaseOrdersBySelectedFilterAsync();
                        _hasFilterChanged = false;
                    }

                    await SetupBlankStateAsync();

                    return;
                }

                // Filters start at "any" on the first load and whenever the project changed, so a
                // filter picked on one project does not carry over to another.
                if (_filterDataTransfer == null || !isProjectIdInMemory)
                    ResetFilters();

                _projectId = _currentProjectHelper.ProjectId;
                PurchaseOrderListResponse purchaseOrdersResponse = await _purchaseOrderService.GetPurchaseOrderListAsync(_projectId, PurchaseOrderStatusType.Any);

                // Adding needs both permission to view financials and a known project status. For
                // example, a user who can view financials on an Unknown-status project can still
                // open the list but cannot add.
                CanAddPurchaseOrder = purchaseOrdersResponse.CanUserViewFinancials && _currentProjectHelper.ProjectStatus != ProjectStatus.Unknown;
                _termsAndConditionsDefaultText = purchaseOrdersResponse.DefaultTermsAndConditionsByProject;

                // Without permission to view financials, it sends true to the project overview
                // model and pops this page. The return skips the list setup and LastRefreshTime,
                // and the finally block still clears the add icon because CanAddPurchaseOrder is
                // false.
                if (!purchaseOrdersResponse.CanUserViewFinancials)
                {
                    NavigationHelper.SendDataToModel<IPurchaseOrdersPageViewModel, IProjectOverviewPageViewModel>(true);
                    await NavigationHelper.PopAsync(Navigation);
                    return;
                }

                _isPONotificationsEnabled = purchaseOrdersResponse.IsPONotificationsEnabled;

                // OrderBy is a stable sort, so drafts keep their alphabetical order when they are
                // moved to the end. For example, Beta (draft), Alpha (issued) and Gamma (draft)
                // become Alpha, Beta, Gamma after sorting. After the move they read Alpha, then
                // the drafts Beta and Gamma.
                purchaseOrdersResponse.PurchaseOrderList = purchaseOrdersResponse.PurchaseOrderList.OrderBy(x => x.DisplayName).ToList();
                //moves draft purchase orders to the end
                List<PurchaseOrderBasicInfo> draftPurchaseOrders = purchaseOrdersResponse.PurchaseOrderList.Where(x => x.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft).ToList();
                purchaseOrdersResponse.PurchaseOrderList.RemoveAll(x => x.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft);
                purchaseOrdersResponse.PurchaseOrderList.AddRange(draftPurchaseOrders);

                _canUserEditFinancials = purchaseOrdersResponse.CanUserEditFinancials;

                _allPurchaseOrders = (from x in purchaseOrdersResponse.PurchaseOrderList
                                      select x.GetPurchaseOrderListItemDisplayModel()).ToList();

                _lastPurchaseOrderNumber = purchaseOrdersResponse.LastPurchaseOrderNumber;
                _isPurchaseOrderPrefixFeatureEnabled = purchaseOrdersResponse.IsPurchaseOrderPrefixFeatureEnabled;

                _defaultRequireSignatureToAcceptSetting = purchaseOrdersResponse.DefaultRequireSignatureToAcceptSetting;

                // Filtering also re-applies the current search text and rebuilds the grouped list.
                // The blank-state check runs afterwards on the unfiltered list.
                await FilterPurchaseOrdersBySelectedFilterAsync();
                await SetupBlankStateAsync();

                ShowErrorScreen = false;
                // Recorded only after a successful fetch. The next Load compares against it, and
                // ReceiveData resets it when the user comes back from related pages.
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // A failed load disables adding, so the toolbar icon set in finally disappears and
                // NavigateToAddPurchaseOrderAsync returns early.
                CanAddPurchaseOrder = false;
                ErrorHappened(e);
            }
            finally
            {
                // Runs on every path, including the cache and no-permission returns, so the icon
                // always matches CanAddPurchaseOrder. An empty string hides the icon.
                AddPurchaseOrderToolbarItemImageSource = CanAddPurchaseOrder
                    ? "Add.png"
                    : string.Empty;
            }
        }

        private async Task ResetUIAsync()
        {
            // Setting -1 makes the next load treat the project as new, which resets the filters
            // and forces a fetch.
            _projectId = -1;
            _isPurchaseOrderPrefixFeatureEnabled = false;
            PageSubTitle = string.Empty;
            PurchaseOrdersFilteredByText = string.Empty;
            PurchaseOrdersDisplayList.Clear();
            // Clear empties the list in place, so the filtered and search stages are emptied too
            // when they refer to the same object.
            _allPurchaseOrders.Clear();
            UserCurrencySymbol = string.Empty;
            SearchBarText = string.Empty;
            IsPurchaseOrderListEmpty =
                CanAddPurchaseOrder = false;
            NoPurchaseOrdersTextByProjectStatus = string.Empty;
            _isPONotificationsEnabled = false;

            await Task.CompletedTask;
        }

        /// <summary>
        /// TypeId -1 means "any" for status and assignee, and NA means no variance filter;
        /// FilterPurchaseOrdersBySelectedFilterAsync checks for these same values.
        /// </summary>
        private void ResetFilters()
        {
            _filterDataTransfer = new PurchaseOrdersFilterDataTransfer
            {
                Status = new Components.DisplayModels.SelectableItemDisplayModel { TypeId = -1 },
                Variance = new Components.DisplayModels.SelectableItemDisplayModel { TypeId = (int)PurchaseOrderVarianceType.NA },
                Assignee = new Components.DisplayModels.SelectableItemDisplayModel { TypeId = -1, Description = GetTranslation("Anyone", false) }
            };
        }

        #endregion

        #region ISyreRaSearchPage Methods

        /// <summary>
        /// Searches only within the already filtered orders, then rebuilds the grouped display
        /// list.
        /// </summary>
        protected override async Task PerformSearchAsync(string searchBarText)
        {
            await FilterPurchaseOrdersBySearchStringAsync(searchBarText);
            await SetupPurchaseOrdersForDisplay();
        }

        /// <summary>
        /// Searching with an empty string makes the search stage the full filtered list again.
        /// </summary>
        protected override async Task CancelSearchAsync()
        {
            await FilterPurchaseOrdersBySearchStringAsync(string.Empty);
            await SetupPurchaseOrdersForDisplay();
        }

        protected override async Task NavigateToFilterPageAsync()
        {
            // The current filter object is passed to the filter page. ReceiveData later compares
            // the returned filter against this one to detect changes.
            await NavigationHelper.NavigateAsync<IPurchaseOrdersFilterPageViewModel>(Navigation, _filterDataTransfer);
        }

        #endregion

        #region Filtering and Search Methods

        /// <summary>
        /// When the text is blank, the search stage is the filtered list itself. Otherwise it is a
        /// case-insensitive substring match on FirstLabelText. For example, "po-12" matches
        /// "PO-123" because both sides are lower-cased with invariant culture rules.
        /// </summary>
        private async Task FilterPurchaseOrdersBySearchStringAsync(string searchText)
        {
            if (searchText.IsBlank())
            {
                _searchResults = _allFilteredPurchaseOrders;
                return;
            }

            _searchResults = (from i in _allFilteredPurchaseOrders
                              where i.FirstLabelText.ToLowerInvariant().Contains(searchText.ToLowerInvariant())
                              select i).ToList();

            await Task.CompletedTask;
        }

        #endregion

        #region Setup Methods
        /// <summary>
        /// Sends true to the details page model after a pull-to-refresh.
        /// </summary>
        private async Task SendRefreshSignalsAsync()
        {
            NavigationHelper.SendDataToModel<IPurchaseOrdersPageViewModel, IPurchaseOrderDetailsPageViewModel>(true);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Acts only when the project has no purchase orders at all. When orders exist,
        /// IsPurchaseOrderListEmpty is left as it was.
        /// </summary>
        private async Task SetupBlankStateAsync()
        {
            if (!_allPurchaseOrders.Any())
            {
                // The empty-project message takes the place of the no-results screen, which is
                // meant for searches and filters that match nothing.
                IsNoResultsScreenVisible = false;
                IsPurchaseOrderListEmpty = true;

                // Only Lead, Bid and Unknown set a message; other statuses clear the previous text.
                switch (_currentProjectHelper.ProjectStatus)
                {
                    case ProjectStatus.Lead:
                    case ProjectStatus.Bid:
                        NoPurchaseOrdersTextByProjectStatus = GetTranslation("NoPurchaseOrdersOnThisProject", false);
                        break;
                    case ProjectStatus.Unknown:
                        NoPurchaseOrdersTextByProjectStatus = GetTranslation("NoPurchaseOrdersProspectStage", false);
                        break;
                    default:
                        NoPurchaseOrdersTextByProjectStatus = string.Empty;
                        break;
                }
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// With no matches it shows the no-results screen but does not replace
        /// PurchaseOrdersDisplayList, so the previous groups stay in the collection. With matches,
        /// groups are built per ItemType and sorted by key. For example, orders of types "Issued"
        /// and "Draft" give the group "Draft" first.
        /// </summary>
        private async Task SetupPurchaseOrdersForDisplay()
        {
            if (!_searchResults.Any())
            {
                IsNoResultsScreenVisible = true;
                IsPurchaseOrderListEmpty = false;
            }
            else
            {
                // ReplaceRange swaps the whole contents in one call rather than adding group by
                // group.
                PurchaseOrdersDisplayList.ReplaceRange((from i in _searchResults.GroupBy(i => i.ItemType)
                                                        orderby i.Key
                                                        select new Grouping<string, PurchaseOrderListItemDisplayModel>(i.Key, i)));

                IsNoResultsScreenVisible = false;
            }

            await Task.CompletedTask;
        }

        #endregion

        #region Filtering Methods

        /// <summary>
        /// Applies the three filters in turn, so an order must match all active ones. The search
        /// stage and the display list are then rebuilt from the result. The filter object must have
        /// been set, either by ResetFilters or by ReceiveData, before this runs.
        /// </summary>
        private async Task FilterPurchaseOrdersBySelectedFilterAsync()
        {
            // Starts from the full list by reference, and each active filter then creates a new
            // list rather than changing the full one.
            _allFilteredPurchaseOrders = _allPurchaseOrders;
            bool shouldShowDefaultFilterText = true;

            // Filter by Assignee
            if (_filterDataTransfer.Assignee.TypeId != -1)
            {
                shouldShowDefaultFilterText = false;
                _allFilteredPurchaseOrders = (from po in _allFilteredPurchaseOrders
                                              where po.IssuedTo == _filterDataTransfer.Assignee.TypeId
                                              select po).ToList();
            }

            // Filter by Status
            if (_filterDataTransfer.Status.TypeId != -1)
            {
                shouldShowDefaultFilterText = false;
                _allFilteredPurchaseOrders = (from po in _allFilteredPurchaseOrders
                                              where (int)po.PurchaseOrderStatusType == _filterDataTransfer.Status.TypeId
                                              select po).ToList();
            }

            // Filter by Variance
            if (_filterDataTransfer.Variance.TypeId != (int)PurchaseOrderVarianceType.NA)
            {
                shouldShowDefaultFilterText = false;
                _allFilteredPurchaseOrders = (from po in _allFilteredPurchaseOrders
                                              where (int)po.PurchaseOrderVarianceType == _filterDataTransfer.Variance.TypeId
                                              select po).ToList();
            }

            // With every filter at "any" it shows the translated "all purchase orders" label. When
            // any filter is active, all three descriptions are joined with " + ", including those
            // still set to "any".
            if (shouldShowDefaultFilterText)
                PurchaseOrdersFilteredByText = $"{GetTranslation("Showing", false)}: {GetTranslation("All", false)} {GetTranslation("PurchaseOrders", false)}";
            else
                PurchaseOrdersFilteredByText = $"{GetTranslation("Showing", false)}: {_filterDataTransfer.Status.Description} + {GetTranslation("Issued", false)} {GetTranslation("To", false, true)} {_filterDataTransfer.Assignee.Description} + {_filterDataTransfer.Variance.Description}";

            await FilterPurchaseOrdersBySearchStringAsync(SearchBarText);
            await SetupPurchaseOrdersForDisplay();
        }
        #endregion

        /// <summary>
        /// Drafts open in the add/edit page with the stored defaults and their own id and number.
        /// Every other status opens the details page and passes only the item id.
        /// </summary>
        private async Task NavigateToPurchaseOrderDetailsAsync(PurchaseOrderListItemDisplayModel selectedPurchaseOrder)
        {
            if (selectedPurchaseOrder.PurchaseOrderStatusType == PurchaseOrderStatusType.Draft)
            {
                var dataTransfer = new AddEditPurchaseOrderDataTransfer
                {
                    IsFromAddNewPurchaseOrder = false,
                    PurchaseOrderId = selectedPurchaseOrder.ItemId,
                    DefaultTermsAndConditions = _termsAndConditionsDefaultText,
                    PurchaseOrderNumber = selectedPurchaseOrder.Number,
                    DefaultRequireSignatureToAcceptSetting = _defaultRequireSignatureToAcceptSetting,
                    IsPurchaseOrderPrefixFeatureEnabled = _isPurchaseOrderPrefixFeatureEnabled
                };

                await NavigationHelper.NavigateAsync<IAddEditPurchaseOrderPageViewModel>(Navigation, dataTransfer);
            }
            else
                await NavigationHelper.NavigateAsync<IPurchaseOrderDetailsPageViewModel>(Navigation, selectedPurchaseOrder.ItemId);
        }

        /// <summary>
        /// Does nothing when adding is disabled, for example after a failed load. The proposed
        /// number is the last number plus one; if the last load reported 41, the new order is
        /// offered as 42. PurchaseOrderId -1 marks the order as not yet saved.
        /// </summary>
        private async Task NavigateToAddPurchaseOrderAsync()
        {
            if (!CanAddPurchaseOrder) return;

            var dataTransfer = new AddEditPurchaseOrderDataTransfer
            {
                IsFromAddNewPurchaseOrder = true,
                PurchaseOrderId = -1,
                DefaultTermsAndConditions = _termsAndConditionsDefaultText,
                PurchaseOrderNumber = _lastPurchaseOrderNumber + 1,
                DefaultRequireSignatureToAcceptSetting = _defaultRequireSignatureToAcceptSetting,
                IsPurchaseOrderPrefixFeatureEnabled = _isPurchaseOrderPrefixFeatureEnabled,
                CanUserEditFinancials = _canUserEditFinancials,
                IsPONotificationsEnabled = _isPONotificationsEnabled
            };

            await NavigationHelper.NavigateAsync<IAddEditPurchaseOrderPageViewModel>(Navigation, dataTransfer, true);
        }

        /// <summary>
        /// Handles data sent back by other pages. The filter page and the details page always clear
        /// the refresh time. The add/edit page clears it only when it sends back true.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            var isComingBackFromPage =
                typeof(T) == typeof(IPurchaseOrdersFilterPageViewModel) ||
                typeof(T) == typeof(IPurchaseOrderDetailsPageViewModel) ||
                (typeof(T) == typeof(IAddEditPurchaseOrderPageViewModel) && (dataToReceive is bool b && b));

            if (typeof(T) == typeof(IPurchaseOrdersFilterPageViewModel) && dataToReceive is PurchaseOrdersFilterDataTransfer dataTransfer)
            {
                // Only TypeIds are compared, so a returned filter with the same selections does
                // not count as a change. Both the old and the returned filter must be non-null
                // with all three selections set.
                _hasFilterChanged = dataTransfer.Assignee.TypeId != _filterDataTransfer.Assignee.TypeId ||
                                    dataTransfer.Status.TypeId != _filterDataTransfer.Status.TypeId ||
                                    dataTransfer.Variance.TypeId != _filterDataTransfer.Variance.TypeId;

                _filterDataTransfer = dataTransfer;
            }

            // Setting DateTime.MinValue replaces the time recorded by the last successful fetch.
            if (isComingBackFromPage)      
                LastRefreshTime = DateTime.MinValue;
        }

        #region INavigatingViewModel

        /// <summary>
        /// Exposes the base class IsBusy through the INavigatingViewModel interface, so both read
        /// and write the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        #endregion
    }
}
