using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Change Order List Page view model
    /// </summary>
    public class ChangeOrderListPageViewModel : SyreRaSearchViewModel, IChangeOrderListPageViewModel
    {
        #region Private Fields

        private readonly IChangeOrderRepository _changeOrdersServiceRepository;
        private readonly ICurrentProjectHelper _currentProjectHelper;
        private bool _isChangeOrderListEmpty;
        private bool _canUserEditFinancials;
        private string _currencySymbol;
        private string _noChangeOrdersForProjectText;
        private string _pageSubTitle;
        private string _pageTitle;
        private string _createChangeOrderButtonText;
        private string _createChangeOrderToolbarIconSource;
        private List<ChangeOrder> _allChangeOrders;
        private List<ChangeOrder> _filteredChangeOrders;
        private List<ChangeOrder> _searchResults;
        private int _projectId;
        private DefaultFilterPageDisplayModel _filterPageModel;
        private bool _canUserViewFinancials;
        private bool _canUsersAddEditChangeOrders;
        private bool _shouldFetchDataFromServiceFirst;
        #endregion

        #region [Ctor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeOrderListPageViewModel"/> class.
        /// </summary>
        /// <param name="changeOrdersServiceRepository">The change orders service repository.</param>
        /// <param name="currentProjectHelper">The current project helper.</param>
        /// <param name="analyticsService">The azure analytics handle.</param>
        /// <param name="dialogService">The dialog service handle.</param>
        /// <param name="userDataHelper">The user data helper handle.</param>
        /// <param name="navigationHelper">The navigation helper handle.</param>
        public ChangeOrderListPageViewModel(ICurrentProjectHelper currentProjectHelper,
                                            IChangeOrderRepository changeOrdersServiceRepository,
                                            IAnalyticsService analyticsService,
                                            IMessageDialogService dialogService,
                                            IUserDataHelper userDataHelper,
                                            INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _changeOrdersServiceRepository = changeOrdersServiceRepository;
            _currentProjectHelper = currentProjectHelper;

            _allChangeOrders = new List<ChangeOrder>();
            _filteredChangeOrders = new List<ChangeOrder>();
            _searchResults = new List<ChangeOrder>();

            // The parameter is the shouldFetchFromService flag passed to LoadDataAsync.
            Load = BaseCommand.FromTask(async shouldFetch => await LoadDataAsync(shouldFetch));
            // FromAction with an async lambda does not wait for the task. Failures inside
            // RetryLoadDataAsync are only caught by its own handling.
            Retry = BaseCommand.FromAction(async _ => await RetryLoadDataAsync());
            RefreshChangeOrders = BaseCommand.FromAction(async _ => await RefreshChangeOrdersAsync());
            ChangeOrderList = new ObservableRangeCollection<Grouping<string, ChangeOrderItemDisplayModel>>();
            NavigateToChangeOrderDetails = BaseCommand.FromTask<ChangeOrderItemDisplayModel>(async changeOrderDisplayModel => await NavigateToChangeOrderDetailsAsync(changeOrderDisplayModel));
            AddChangeOrder = BaseCommand.FromTask(async () => await NavigateToAddEditChangeOrderAsync());
        }
        #endregion

        #region Transferred Data
        /// <inheritdoc />
        public override object TransferredData
        {
            set
            {
                if (value is int projectId)
                {
                    PageTitle = _currentProjectHelper.ProjectChangeOrdersPluralName;
                    PageSubTitle = _currentProjectHelper.ProjectName;

                    // Only a change of project rebuilds the status filter (back to All) and clears
                    // LastRefreshTime. That forces the next load past the throttle. Returning to
                    // the same project keeps the chosen filter.
                    if (_projectId != projectId)
                    {
                        SetChangeOrderFilterItems();
                        LastRefreshTime = DateTime.MinValue;
                    }

                    _projectId = projectId;
                    ProjectCurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;

                    // Both the list and approvals documents for this project are tracked. A status
                    // change on either one reaches HandleDocumentStatusChanged.
                    LocalStorageDocuments = new List<string>
                    {
                        ChangeOrderRepositoryConstants.GetProjectChangeOrderListDocumentId(projectId),
                        ChangeOrderRepositoryConstants.GetProjectChangeOrderApprovalsDocumentId(projectId)
                    };
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the current change order status type.
        /// </summary>
        /// <value>The current change order status type.</value>
        public ChangeOrderStatusType CurrentChangeOrderStatusType { get; set; }

        /// <summary>
        /// Gets the cstatus types.
        /// </summary>
        /// <value>The cstatus types.</value>
        public List<SelectableItemDisplayModel> CStatusTypes { get; set; }

        /// <summary>
        /// Gets the command that will refresh the change orders.
        /// </summary>
        public ICommand RefreshChangeOrders { get; }

        /// <summary>
        /// Gets the command that will navigate to change order details page.
        /// </summary>
        public ICommand NavigateToChangeOrderDetails { get; }
        #endregion

        #region Binding Properties
        /// <summary>
        /// Gets or sets the no change orders for project text.
        /// </summary>
        /// <value>The no change orders for project text.</value>
        public string NoChangeOrdersForProjectText
        {
            get => _noChangeOrdersForProjectText; set
            {
                _noChangeOrdersForProjectText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets page title binding property
        /// </summary>
        public string PageTitle
        {
            get => _pageTitle;
            set { _pageTitle = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets page subtitle binding property
        /// </summary>
        public string PageSubTitle
        {
            get => _pageSubTitle;
            set { _pageSubTitle = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets the project currency symbol.
        /// </summary>
        /// <value>The project currency symbol.</value>
        public string ProjectCurrencySymbol
        {
            get => _currencySymbol;
            set { _currencySymbol = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets the create change order button text.
        /// </summary>
        /// <value>The create change order button text.</value>
        public string CreateChangeOrderButtonText
        {
            get => _createChangeOrderButtonText;
            set { _createChangeOrderButtonText = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can user edit financials.
        /// </summary>
        /// <value><c>true</c> if this instance can user edit financials; otherwise, <c>false</c>.</value>
        public bool CanUserEditFinancials
        {
            get => _canUserEditFinancials;
            set { _canUserEditFinancials = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this change orders can be added by subs.
        /// </summary>
        public bool CanUsersAddEditChangeOrders
        {
            get => _canUsersAddEditChangeOrders;
            set { _canUsersAddEditChangeOrders = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets or sets the create change order toolbar icon source.
        /// </summary>
        /// <value>The create change order toolbar icon source.</value>
        public string CreateChangeOrderToolbarIconSource
        {
            get => _createChangeOrderToolbarIconSource;
            set { _createChangeOrderToolbarIconSource = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets the add change order.
        /// </summary>
        /// <value>The add change order.</value>
        public ICommand AddChangeOrder { get; }
        #endregion

        #region Data List
        /// <summary>
        /// Gets or sets change order list to be displayed on screen
        /// </summary>
        public ObservableRangeCollection<Grouping<string, ChangeOrderItemDisplayModel>> ChangeOrderList { get; set; }

        /// <summary>
        /// Gets whether the list is empty or not.
        /// </summary>
        public bool IsChangeOrderListEmpty
        {
            get => _isChangeOrderListEmpty;
            set
            {
                _isChangeOrderListEmpty = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Override
        /// <inheritdoc />
        protected override Task ClearModelData()
        {
            ResetUI();
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override void HandleDocumentStatusChanged(object status)
        {
            base.HandleDocumentStatusChanged(status);

            // Passing false reloads without forcing the service, so a document change reads what
            // the repository already holds.
            if (Load.CanExecute(false))
                Load.Execute(false);
        }
        #endregion

        #region Load Methods

        /// <summary>
        /// Handles initial load (via Load command)
        /// </summary>
        /// <param name="shouldFetchFromService">if set to <c>true</c> [should fetch from service first].</param>
        /// <returns>A task representing loading data.</returns>
        private async Task LoadDataAsync(object shouldFetchFromService)
        {
            IsBusy = true;
            LoadCompleted = false;
            CanPerformSearch = true;

            // A null parameter counts as "fetch from service". Any non-bool value throws on the
            // cast.
            await LoadDataInternalAsync(300, (bool)(shouldFetchFromService ?? true));

            IsBusy = false;

            LoadCompleted = true;
        }

        /// <summary>
        /// Refreshes the change orders.
        /// </summary>
        private async Task RefreshChangeOrdersAsync()
        {
            IsRefreshing = true;
            CanPerformSearch = true;

            _shouldFetchDataFromServiceFirst = true;
            // A pull-to-refresh always asks the service first, and its 1-second window makes the
            // throttle practically never apply.
            await LoadDataInternalAsync(1, true);

            // Since we don't want to refetch the list in details page (since we just did) we send the following data
            NavigationHelper.SendDataToModel<IChangeOrderListPageViewModel, IChangeOrderDetailsPageViewModel>(true);

            IsRefreshing = false;
        }

        /// <summary>
        /// Loads data from api or local storage.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsBetweenLoads, bool shouldFetchFromService)
        {
            try
            {
                // Skips the reload when a fetch was requested, a list is already held and the last
                // refresh is inside the window. Load uses a 300-second window, while refresh and
                // retry use 1 second. A LastRefreshTime of DateTime.MinValue always forces the
                // reload. The toolbar icon is still re-derived from the permission kept from the
                // last load.
                if (shouldFetchFromService && _allChangeOrders.HasItems() && !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    CreateChangeOrderToolbarIconSource = CanUsersAddEditChangeOrders ? "Add.png" : string.Empty;
                    return;
                }

                // We set the local storage documents here since we will not know the project until the TransferredData is called
                LocalStorageDocuments = new List<string>
                {
                    ChangeOrderRepositoryConstants.GetProjectChangeOrderListDocumentId(_projectId),
                    ChangeOrderRepositoryConstants.GetProjectChangeOrderApprovalsDocumentId(_projectId)
                };

                IsChangeOrderListEmpty = false;
                NoChangeOrdersForProjectText = _currentProjectHelper.ProjectStatus == ProjectStatus.Prospect ?
                                                                                    GetTranslation("NoChangeOrdersInProspectProject") : GetTranslation("ChangeOrdersEmptyStateMessage");

                // Get information from the api/local storage and build the ui
                ChangeOrderListResponse changeOrderResponse = await _changeOrdersServiceRepository.GetChangeOrderListForProject(_projectId, shouldFetchFromService, !_shouldFetchDataFromServiceFirst);

                _canUserViewFinancials = changeOrderResponse.CanUserViewFinancials;
                CanUserEditFinancials = changeOrderResponse.CanEditFinancials;
                // Adding or editing needs all three: the server permission, rights to edit
                // financials, and a project that is not a Prospect.
                CanUsersAddEditChangeOrders = changeOrderResponse.CanUsersAddEditChangeOrders && changeOrderResponse.CanEditFinancials && !(_currentProjectHelper.ProjectStatus == ProjectStatus.Prospect);
                CreateChangeOrderButtonText = string.Format(GetTranslation("CreateChangeOrder"), _currentProjectHelper.ProjectChangeOrderSingularName);
                CreateChangeOrderToolbarIconSource = CanUsersAddEditChangeOrders ? "Add.png" : string.Empty;

                _allChangeOrders = changeOrderResponse.ChangeOrderList;

                // An empty server list shows the empty state rather than the error or no-results
                // screen. ResetUI also rebuilds the filter items and sets the status back to All.
                if (!_allChangeOrders.Any())
                {
                    ShowErrorScreen = false;
                    IsChangeOrderListEmpty = true;
                    ResetUI();
                    return;
                }

                // The order matters. The status filter produces _filteredChangeOrders, the search
                // narrows that list into _searchResults, and only then is the display built from
                // _searchResults.
                await FilterChangeOrdersAsync();
                await FilterChangeOrdersBySearchStringAsync(SearchBarText);
                await SetupChangeOrdersForDisplay();

                LastRefreshTime = DateTime.UtcNow;

                ShowErrorScreen = false;
                CanPerformSearch = true;
            }
            catch (Exception ex)
            {
                // On any failure, editing and adding are turned off and the list is cleared before
                // the error is shown. Stale rows and actions never stay visible.
                CanUserEditFinancials = false;
                CreateChangeOrderToolbarIconSource = string.Empty;
                CanUsersAddEditChangeOrders = false;
                ResetUI();
                ErrorHappened(ex);
            }
            finally
            {
                // Runs on success, early return and failure alike. This keeps the service-first
                // request to a single load.
                _shouldFetchDataFromServiceFirst = false;
            }
        }

        #endregion

        #region Search
        /// <inheritdoc />
        protected override async Task PerformSearchAsync(string searchText)
        {
            // Typing does nothing while the empty state is shown or after ResetUI has disabled
            // searching.
            if (IsChangeOrderListEmpty || !CanPerformSearch)
                return;

            await FilterChangeOrdersBySearchStringAsync(searchText);
            await SetupChangeOrdersForDisplay();
        }

        /// <inheritdoc />
        protected override async Task CancelSearchAsync()
        {
            await FilterChangeOrdersBySearchStringAsync(string.Empty);
            await SetupChangeOrdersForDisplay();
        }
        #endregion

        #region Filtering
        /// <summary>
        /// Filters the list of change orders.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task FilterChangeOrdersAsync()
        {
            switch (CurrentChangeOrderStatusType)
            {
                case ChangeOrderStatusType.All:
                    // With All, the filtered list is the same instance as _allChangeOrders, not a
                    // copy. A blank search does the same one level down, so clearing any of these
                    // lists in ResetUI can empty the others.
                    _filteredChangeOrders = _allChangeOrders;
                    break;

                case ChangeOrderStatusType.HasBeenDeclinedOrVoid:
                    // A single filter choice covers two stored statuses, Declined and Void.
                    _filteredChangeOrders = _allChangeOrders.Where(i => i.Status == ChangeOrderStatusType.Declined || i.Status == ChangeOrderStatusType.Void).ToList();
                    break;

                default:
                    _filteredChangeOrders = _allChangeOrders.Where(i => i.Status == CurrentChangeOrderStatusType).ToList();
                    break;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Filters the change orders by search string.
        /// </summary>
        private async Task FilterChangeOrdersBySearchStringAsync(string searchText)
        {
            // A blank search keeps the whole status-filtered list.
            if (searchText.IsBlank())
            {
                _searchResults = _filteredChangeOrders;
                return;
            }

            // The match is case-insensitive and can fall anywhere in the name. For example, "ROOF"
            // matches "New roof flashing".
            _searchResults = _filteredChangeOrders.Where(i => i.Name.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Called when the retry button is tapped (Retry command)
        /// </summary>
        private async Task RetryLoadDataAsync()
        {
            HideBanner();
            ShowErrorScreen = false;
            LoadCompleted = false;
            IsBusy = true;
            _shouldFetchDataFromServiceFirst = true;
            // Retry loads the same way as pull-to-refresh but shows the busy state instead of the
            // refresh spinner.
            await LoadDataInternalAsync(1, true);
            LoadCompleted = true;
            IsBusy = false;
        }

        /// <summary>
        /// Clears all data and resets the displayed list.
        /// </summary>
        private void ResetUI()
        {
            _allChangeOrders.Clear();
            _filteredChangeOrders.Clear();
            _searchResults.Clear();
            CurrentChangeOrderStatusType = ChangeOrderStatusType.All;
            // The filter items are rebuilt with All selected, so the filter page keeps its choices.
            SetChangeOrderFilterItems();
            CanPerformSearch = false;
            ChangeOrderList.Clear();
            IsNoResultsScreenVisible = false;
            // The currency symbol is cleared too, and only TransferredData sets it again.
            ProjectCurrencySymbol = string.Empty;
        }

        /// <summary>
        /// Navigates to filter page
        /// </summary>
        /// <returns>A task representing navigation to filter page.</returns>
        protected override async Task NavigateToFilterPageAsync()
        {
            // Marks exactly the item matching the current status before the filter page is shown.
            foreach (SelectableItemDisplayModel selectableItem in CStatusTypes)
            {
                selectableItem.IsSelected = IsStatusTypeSelected(selectableItem);
            }

            _filterPageModel = new DefaultFilterPageDisplayModel
            {
                SelectableItems = CStatusTypes,
                PageTitle = GetTranslation("COFilterPageTitle")
            };

            _filterPageModel.FilterItemSelected += FilterPageModel_FilterItemSelected;

            await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, _filterPageModel, false, false);
        }

        /// <summary>
        /// Navigates to change order details page.
        /// </summary>
        /// <param name="changeOrderDisplayModel">The change order display model.</param>
        /// <returns>Task.</returns>
        private async Task NavigateToChangeOrderDetailsAsync(ChangeOrderItemDisplayModel changeOrderDisplayModel)
        {
            // A row without a chevron is not tappable.
            if (!changeOrderDisplayModel.ShowChevron)
                return;

            var changeOrderDetailsDataTransfer = new ChangeOrderDetailsPageDataTransfer
            {
                ChangeOrderId = changeOrderDisplayModel.ItemId
            };

            // Drafts open the editor when the user may add or edit, and otherwise open the web
            // view. They never reach the regular details page.
            if (changeOrderDisplayModel.ChangeOrderStatus == ChangeOrderStatusType.Draft)
            {
                var addEditDataTransfer = new AddEditChangeOrderPageDataTransfer
                {
                    ChangeOrderId = changeOrderDisplayModel.ItemId,
                    IsDraftChangeOrder = true
                };

                if (CanUsersAddEditChangeOrders)
                {
                    await NavigationHelper.NavigateAsync<IAddEditChangeOrderPageViewModel>(Navigation, addEditDataTransfer);
                }
                else
                {
                    await NavigationHelper.NavigateAsync<IChangeOrderDetailsWebViewPageViewModel>(Navigation, changeOrderDetailsDataTransfer);
                }

                return;
            }

            // Subcontractors always get the full details page. Builders without view rights get
            // the restricted page.
            if (_canUserViewFinancials || UserInfo.CoConUserType == UserType.Subcontractor)
            {
                await NavigationHelper.NavigateAsync<IChangeOrderDetailsPageViewModel>(Navigation, changeOrderDetailsDataTransfer);
            }
            else
            {
                await NavigationHelper.NavigateAsync<INoViewFinancialUserChangeOrderDetailsPageViewModel>(Navigation, changeOrderDetailsDataTransfer);
            }
        }

        /// <summary>
        /// Navigates to AddEditChangeOrder page.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task NavigateToAddEditChangeOrderAsync()
        {
            var addEditDataTransfer = new AddEditChangeOrderPageDataTransfer
            {
                ChangeOrderId = -1,
                IsDraftChangeOrder = false
            };

            await NavigationHelper.NavigateAsync<IAddEditChangeOrderPageViewModel>(Navigation, addEditDataTransfer);
        }
        #endregion

        #region Overrides
        /// <inheritdoc />
        public override void ReceiveData<T>(object dataToReceive)
        {
            // Only a true from the add/edit page counts. It makes the next load go past the
            // throttle and ask the service first.
            if (typeof(T) == typeof(IAddEditChangeOrderPageViewModel) &&
                dataToReceive is bool shouldPerformAPICall && shouldPerformAPICall)
            {
                _shouldFetchDataFromServiceFirst = true;
                LastRefreshTime = DateTime.MinValue;
            }
        }

        /// <inheritdoc />
        public override void HandleAppStatusChanged(object statusConstants)
        {
            if (!(statusConstants is string status))
                return;

            // The filter button is shown only for these two status strings. Any other string hides
            // it, and a value that is not a string is ignored.
            if (status == "Online" || status == "RestrictedInternet")
            {
                ShouldShowFilterButton = true;
            }
            else
            {
                ShouldShowFilterButton = false;
            }
        }
        #endregion

        #region Filtering

        /// <summary>
        /// Sets the change order status filter items.
        /// </summary>
        private void SetChangeOrderFilterItems()
        {
            // The TypeId of each item is cast straight back to ChangeOrderStatusType when it is
            // picked, so it must hold the enum value.
            CStatusTypes = new List<SelectableItemDisplayModel>
            {
                new SelectableItemDisplayModel { Description = GetTranslation("COAllStatusTypesFilterText"), IsSelected = true, TypeId = (int)ChangeOrderStatusType.All },
                new SelectableItemDisplayModel { Description = ChangeOrderStatusType.Pending.GetChangeOrderStatusStringFromEnum(), IsSelected = false, TypeId = (int)ChangeOrderStatusType.Pending },
                new SelectableItemDisplayModel { Description = ChangeOrderStatusType.Approved.GetChangeOrderStatusStringFromEnum(), IsSelected = false, TypeId = (int)ChangeOrderStatusType.Approved },
                new SelectableItemDisplayModel { Description = ChangeOrderStatusType.Draft.GetChangeOrderStatusStringFromEnum(), IsSelected = false, TypeId = (int)ChangeOrderStatusType.Draft },
                new SelectableItemDisplayModel { Description = GetTranslation("CODeclinedOrVoidedFilterText"), IsSelected = false, TypeId = (int)ChangeOrderStatusType.HasBeenDeclinedOrVoid },
            };

            CurrentChangeOrderStatusType = ChangeOrderStatusType.All;
        }

        /// <summary>
        /// Checks to see if the status type should be marked as selected.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns><c>true</c> if selected, <c>false</c> otherwise.</returns>
        private bool IsStatusTypeSelected(SelectableItemDisplayModel model)
        {
            return model.TypeId == (int)CurrentChangeOrderStatusType;
        }

        /// <summary>
        /// Handles the FilterItemSelected event of the FilterPageModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectableItemDisplayModel" /> instance containing the event data.</param>
        private void FilterPageModel_FilterItemSelected(object sender, SelectableItemDisplayModel e)
        {
            // The new status only takes effect on the next load. Clearing LastRefreshTime makes
            // that load bypass the throttle.
            CurrentChangeOrderStatusType = (ChangeOrderStatusType)e.TypeId;
            // The handler is detached after the first selection, so one filter-page visit applies
            // at most one choice.
            _filterPageModel.FilterItemSelected -= FilterPageModel_FilterItemSelected;
            _filterPageModel = null;
            LastRefreshTime = DateTime.MinValue;
        }

        /// <summary>
        /// Prepares date for sorting and display on page.
        /// </summary>
        private async Task SetupChangeOrdersForDisplay()
        {
            if (!_searchResults.Any())
            {
                // No matches shows the no-results screen but leaves IsChangeOrderListEmpty
                // unchanged. That flag is kept for a project with no change orders at all.
                ChangeOrderList.Clear();
                IsNoResultsScreenVisible = true;
                return;
            }

            IsChangeOrderListEmpty = false;
            IsNoResultsScreenVisible = false;

            var displayList = _searchResults.Select(i => new ChangeOrderItemDisplayModel
            {
                FirstLabelText = i.Name,
                SecondLabelText = i.Status.GetChangeOrderStatusStringFromEnum() + GetInvoiceNumberTextToAppendToChangeOrderStatus(i.InvoiceNumberInfo, i.InvoiceStatusType),
                ShowChevron = CanShowChevron(i),
                TotalAmount = CanViewChangeOrderDetail(i) ? i.TotalAmount : (decimal?)null,
                ChevronText = CanViewChangeOrderDetail(i) ? _currencySymbol + i.TotalAmount.ToString("N") : string.Empty,
                ChangeOrderStatus = i.Status,
                ItemId = i.Id,
                GroupHeader = GetChangeOrderGroupHeader(i.Status),
                PaymentStatus = i.PaymentStatus
            }).ToList();

            // Rows are grouped by header. Every status except Declined and Void gets an empty
            // header, and an empty string sorts before any text. So the Declined/Void group always
            // comes last.
            var orderedList = displayList.OrderBy(i => i.GroupHeader);
            ChangeOrderList.ReplaceRange(orderedList.GroupBy(i => i.GroupHeader).Select(i => new Grouping<string, ChangeOrderItemDisplayModel>(i.Key, i)));

            await Task.CompletedTask;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Gets the change order group header.
        /// </summary>
        /// <param name="changeOrderStatus">The change order status.</param>
        /// <returns><see cref="string" />.</returns>
        private string GetChangeOrderGroupHeader(ChangeOrderStatusType changeOrderStatus)
        {
            if (changeOrderStatus == ChangeOrderStatusType.Declined || changeOrderStatus == ChangeOrderStatusType.Void)
            {
                // The second argument to GetTranslation is passed as true here, while other calls
                // omit it.
                return GetTranslation("DeclinedAndVoided", true);
            }

            return String.Empty;
        }

        /// <summary>
        /// Determines whether this instance [can show chevron] the specified change order.
        /// </summary>
        /// <param name="changeOrder">The change order.</param>
        /// <returns><c>true</c> if this instance [can show chevron] the specified change order; otherwise, <c>false</c>.</returns>
        private bool CanShowChevron(ChangeOrder changeOrder)
        {
            // Non-draft rows show the chevron for subcontractors and builders. Drafts show it only
            // for builders who can edit financials. Any other user type never gets one.
            return ((UserInfo.CoConUserType == UserType.Subcontractor && changeOrder.Status != ChangeOrderStatusType.Draft)
                    || UserInfo.CoConUserType == UserType.Builder && changeOrder.Status != ChangeOrderStatusType.Draft
                    || UserInfo.CoConUserType == UserType.Builder && CanUserEditFinancials);
        }

        /// <summary>
        /// Determines whether this instance [can view change order detail] the specified change order.
        /// </summary>
        /// <param name="changeOrder">The change order.</param>
        /// <returns><c>true</c> if this instance [can view change order detail] the specified change order; otherwise, <c>false</c>.</returns>
        private bool CanViewChangeOrderDetail(ChangeOrder changeOrder)
        {
            // Builders see amounts, including on drafts, when they may view or edit financials.
            // Subcontractors see amounts on every non-draft row regardless of the financial flags.
            return ((UserInfo.CoConUserType == UserType.Subcontractor && changeOrder.Status != ChangeOrderStatusType.Draft)
                    || (UserInfo.CoConUserType == UserType.Builder && _canUserViewFinancials)
                    || UserInfo.CoConUserType == UserType.Builder && CanUserEditFinancials);
        }

        /// <summary>
        /// Gets the invoice text to append to the change order status.
        /// </summary>
        /// <param name="invoiceNumberInfo">The invoice number info.</param>
        /// <param name="invoiceStatus">The invoice status.</param>
        /// <returns>The text to append, or an empty string.</returns>
        private string GetInvoiceNumberTextToAppendToChangeOrderStatus(string invoiceNumberInfo, InvoiceStatusType invoiceStatus)
        {
            // No invoice means nothing is appended to the status.
            if (string.IsNullOrEmpty(invoiceNumberInfo))
                return string.Empty;

            string invoiceText = " (";

            if (invoiceStatus == InvoiceStatusType.Draft)
            {
                // Draft invoices are shown only to builders. For anyone else the text becomes
                // empty, and the check below returns it.
                invoiceText = UserInfo.CoConUserType == UserType.Builder ? invoiceText + GetTranslation("DraftInvoice") : string.Empty;
            }
            else
            {
                invoiceText += GetTranslation("Invoice");
            }

            if (invoiceText == string.Empty)
                return invoiceText;

            // For example, a sent invoice "12" gives " (Invoice 12)" after the status.
            return invoiceText + " " + invoiceNumberInfo + ")";
        }
        #endregion

        #region IINavigatingViewModel Implementation
        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}
