/*
 * Lists the current project's purchase orders that have variances so the user can search them and
 * pick one, which is then handed back to the add/edit purchase order page model. The Load command
 * fetches the list and drops security-restricted, voided and source-only orders, keeping the rest
 * in _allPurchaseOrders. Search text narrows that list into _searchedResults.
 * SetupPurchaseOrdersForDisplay sorts those results into PurchaseOrdersDisplayList and flags the
 * id received through TransferredData. ClearModelData sets both remembered ids to -1, so a later
 * load for a real project fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
  public class PurchaseOrderVarianceFilterPageViewModel : SyreRaSearchViewModel, IPurchaseOrderVarianceFilterPageViewModel
  {
    #region Fields

    private readonly IPurchaseOrderService _purchaseOrderService;
    private readonly ICurrentProjectHelper _currentProjectHelper;
    private List<PurchaseOrderBasicInfo> _allPurchaseOrders;
    private List<PurchaseOrderBasicInfo> _searchedResults;
    /// <summary>
    /// Id of the preselected order, taken from TransferredData and set to -1 by ResetUIAsync.
    /// </summary>
    private int _selectedVariancePoId;
    /// <summary>
    /// Project whose orders are held in _allPurchaseOrders; comparing it with the current project
    /// decides whether a load may reuse that data.
    /// </summary>
    private int _projectId;

    #endregion

    public ObservableRangeCollection<SelectableItemDisplayModel> PurchaseOrdersDisplayList {
      get;
      set;
    } = new ObservableRangeCollection<SelectableItemDisplayModel>();

    public PurchaseOrderVarianceFilterPageViewModel(ICurrentProjectHelper currentProjectHelper, IPurchaseOrderService purchaseOrderService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
    {
      _purchaseOrderService = purchaseOrderService;
      _currentProjectHelper = currentProjectHelper;

      // The Load command passes ClientConstants.NeedsToRefreshTimeInSeconds as the freshness
      // window.
      Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));

      _allPurchaseOrders = new List<PurchaseOrderBasicInfo>();
      _searchedResults = new List<PurchaseOrderBasicInfo>();

      PopoutToAddEditPurchaseOrder = BaseCommand.FromTask<int>(async y => await PopoutToAddEditPurchaseOrderAsync(y));
    }
    
    public override object TransferredData
    {
      set
      {
        // Values that are not an int are ignored, so the earlier selection is kept.
        if (!(value is int selectedId))
        {
          return;
        }

        _selectedVariancePoId = selectedId;
      }
    }

    public ICommand PopoutToAddEditPurchaseOrder { get; }

    private async Task LoadDataAsync(int secondsToRefresh)
    {
      // LoadDataInternalAsync catches exceptions and hands them to ErrorHappened, so a failed
      // fetch still reaches the lines that clear IsBusy and set LoadCompleted.
      LoadCompleted = false;
      IsBusy = true;

      await LoadDataInternalAsync(secondsToRefresh);

      LoadCompleted = true;
      IsBusy = false;
    }

    private async Task LoadDataInternalAsync(int secondsToRefresh)
    {
      try
      {
        // A fetch is skipped only when the project is unchanged and the refresh window has not
        // passed; switching projects always fetches, however recent the last load.
        var isProjectIdInMemory = _projectId == _currentProjectHelper.ProjectId;
        if (isProjectIdInMemory && !NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
        {
          return;
        }
        
        // The project id is recorded before the await, so it is updated even if the fetch then
        // throws.
        _projectId = _currentProjectHelper.ProjectId;

        // load largest dataset from endpoint
        var purchaseOrdersResponse = await _purchaseOrderService.GetPurchaseOrderListAsync(_currentProjectHelper.ProjectId, PurchaseOrderStatusType.All, PurchaseOrderVarianceType.VariancesOnly);
            
        // remove POs that are security restricted
        purchaseOrdersResponse.PurchaseOrderList.RemoveAll(c => c.PurchaseOrderStatusType == PurchaseOrderStatusType.SecurityRestricted);

        // remove voided POs
        purchaseOrdersResponse.PurchaseOrderList.RemoveAll(c => c.PurchaseOrderStatusType == PurchaseOrderStatusType.Voided);
        
        // remove POs that are not Issued
        purchaseOrdersResponse.PurchaseOrderList.RemoveAll(c => c.PurchaseOrderStatusType == PurchaseOrderStatusType.SourceOnly);

        // Keeps the filtered response as the unsearched source list that every later search runs
        // against.
        _allPurchaseOrders = purchaseOrdersResponse.PurchaseOrderList.ToList();

        // Reapplies the search text already typed, so freshly loaded data respects the existing
        // query. PerformSearchAsync also rebuilds the display list, so the next line builds it a
        // second time.
        await PerformSearchAsync(SearchBarText);

        await SetupPurchaseOrdersForDisplay();
        IsFilterButtonVisible = false;
        ShowErrorScreen = false;
        // Stamped only on the success path; a failed load leaves the previous time in place.
        LastRefreshTime = DateTime.UtcNow;
      }
      catch (Exception e)
      {
        ErrorHappened(e);
      }

      await Task.CompletedTask;
    }

    protected override async Task PerformSearchAsync(string searchBarText)
    {
      await FilterAssigneesBySearchStringAsync(searchBarText);
      await SetupPurchaseOrdersForDisplay();
      await Task.CompletedTask;
    }

    protected override async Task CancelSearchAsync()
    {
      await FilterAssigneesBySearchStringAsync(string.Empty);
      await SetupPurchaseOrdersForDisplay();
      await Task.CompletedTask;
    }

    protected override async Task NavigateToFilterPageAsync()
    {
      await Task.CompletedTask;
    }

    private async Task FilterAssigneesBySearchStringAsync(string searchText)
    {
      // A blank query makes _searchedResults point at the same list instance as _allPurchaseOrders
      // rather than a copy.
      if (searchText.IsBlank())
      {
        _searchedResults = _allPurchaseOrders;
        return;
      }

      // Matching is a case-insensitive substring test on DisplayName, so "po-12" matches "PO-123
      // Steel".
      searchText = searchText.ToLowerInvariant();

      _searchedResults = _allPurchaseOrders.Where(po => po.DisplayName.ToLowerInvariant().Contains(searchText)).ToList();

      await Task.CompletedTask;
    }

    protected override Task ClearModelData()
    {
      return ResetUIAsync();
    }

    private async Task ResetUIAsync()
    {
      PurchaseOrdersDisplayList.Clear();
      _selectedVariancePoId = -1;
      _projectId = -1;

      await Task.CompletedTask;
    }

    private async Task SetupPurchaseOrdersForDisplay()
    {
      // Results are ordered by DisplayName, and true is passed to ConvertToDisplayModel only for
      // the order whose id equals _selectedVariancePoId.
      PurchaseOrdersDisplayList.ReplaceRange(_searchedResults.OrderBy(y => y.DisplayName).Select(x => x.ConvertToDisplayModel(x.PurchaseOrderId == _selectedVariancePoId)));
      // An empty result, from no data or from a search with no matches, shows the no-results
      // screen.
      IsNoResultsScreenVisible = !PurchaseOrdersDisplayList.Any();
      await Task.CompletedTask;
    }

    private async Task PopoutToAddEditPurchaseOrderAsync(int selectedItemId)
    {
      BlockExecutingAppearingCommand = false;

      // The lookup uses the full list, not the searched one. An id with no match does nothing, and
      // the page stays open.
      var selectedItem = _allPurchaseOrders.FirstOrDefault(c => c.PurchaseOrderId == selectedItemId);

      if (selectedItem != null)
      {
        var transferDataToSend = new SelectableItemDisplayModel
        {
          TypeId = selectedItem.PurchaseOrderId,
          Description = selectedItem.DisplayName
        };

        // The chosen order's id and name are sent to the add/edit page model before this page is
        // popped.
        NavigationHelper.SendDataToModel<IPurchaseOrderVarianceFilterPageViewModel, IAddEditPurchaseOrderPageViewModel>(transferDataToSend);

        await NavigationHelper.PopAsync(Navigation, false);
      }
    }

    /// <summary>
    /// Lets a caller set the refresh timestamp directly, which changes whether the next Load skips
    /// fetching.
    /// </summary>
    public void SetLastRefreshTime(DateTime dateTime)
    {
      LastRefreshTime = dateTime;
    }

    #region ISyreRaSearchViewModel values
    //We must explicitly declare and implement the interface so that the properties from 
    //the view model are properly bound in the views that use these properties.
    bool INavigatingViewModel.IsBusy
    {
      get => IsBusy;
      set => IsBusy = value;
    }
    #endregion ISyreRaSearchViewModel values
  }
}
