/*
 * Holds the purchase order filter selections while the user edits them. Filter data arrives
 * through TransferredData, which stores it, rebuilds the status and variance option lists, and
 * then reselects the options whose TypeId matches the incoming values. The assignee is chosen on a
 * separate page: only its TypeId is sent there, and the chosen user comes back through
 * ReceiveData, which updates SelectedAssignee in place. PopoutToPurchaseOrdersPage packages the
 * three current selections, hands them to the purchase orders view model and pops this page. Data
 * must be transferred before either navigation command runs, because both read SelectedAssignee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    public class PurchaseOrdersFilterPageViewModel : NavigatingViewModel, IPurchaseOrdersFilterPageViewModel, INavigatingViewModel
    {
        #region -- Overrides --
        /// <summary>
        /// Nothing is reset here, so the previous selections stay until new filter data is
        /// transferred.
        /// </summary>
        protected override async Task ClearModelData()
        {
            await Task.CompletedTask;
        }
        #endregion

        #region -- Members --
        private SelectableItemDisplayModel _selectedStatusType;
        private SelectableItemDisplayModel _selectedVarianceType;
        private SelectableItemDisplayModel _selectedAssignee;
        /// <summary>
        /// The last filter received or sent. SetPreviousSelectedFilters reads its Status, Variance
        /// and Assignee, so all three must be non-null when data is transferred.
        /// </summary>
        private PurchaseOrdersFilterDataTransfer _selectedFilterData;
        #endregion

        #region -- Properties --
        /// <summary>
        /// Both lists are filled again through ReplaceRange on every transfer, so they never
        /// accumulate duplicates.
        /// </summary>
        public ObservableRangeCollection<SelectableItemDisplayModel> PurchaseOrderStatusTypeList { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> VarianceTypeList { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();

        public SelectableItemDisplayModel SelectedPurchaseOrderStatusType
        {
            get => _selectedStatusType;
            set
            {
                _selectedStatusType = value;
                OnPropertyChanged();
            }
        }

        public SelectableItemDisplayModel SelectedVarianceType
        {
            get => _selectedVarianceType;
            set
            {
                _selectedVarianceType = value;
                OnPropertyChanged();
            }
        }

        public SelectableItemDisplayModel SelectedAssignee
        {
            get => _selectedAssignee;
            set
            {
                _selectedAssignee = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Input.ICommand PopoutToPurchaseOrdersPage { get; }
        public System.Windows.Input.ICommand NavigateToAssigneeFilterPage { get; }
        #endregion

        #region -- ViewModel Transfer --
        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored, and the current lists and selections are
                // kept.
                if (!(value is PurchaseOrdersFilterDataTransfer data))
                {
                    return;
                }

                _selectedFilterData = data;

                // The lists must be built before the selections are restored, since restoring
                // looks up items in these lists.
                SetUIElements();
            }
        }
        
        /// <summary>
        /// The explicit interface member forwards to the base IsBusy so both views of the flag stay
        /// the same.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }
        #endregion

        #region -- Constructors --
        public PurchaseOrdersFilterPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : 
            base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            // Load and Retry both run LoadDataAsync. It fetches nothing, because the options come
            // from transferred data; it only clears the busy flag and marks loading as done.
            Load = BaseCommand.FromTask(LoadDataAsync);
            Retry = BaseCommand.FromTask(LoadDataAsync);
            PopoutToPurchaseOrdersPage = BaseCommand.FromTask(PopoutToPurchaseOrdersPageAsync);
            NavigateToAssigneeFilterPage = BaseCommand.FromTask(NavigateToAssigneeFilterPageAsync);
        }

        private async Task LoadDataAsync()
        {
            IsBusy = false;
            LoadCompleted = true;
            await Task.CompletedTask;
        }
        #endregion

        #region -- Private Helpers --
        private void SetUIElements()
        {
            BuildPurchaseOrderStatusFilters();
            BuildVarianceFilters();
            SetPreviousSelectedFilters();
        }

        private void BuildPurchaseOrderStatusFilters()
        {
            // The list order is the display order, and TypeIds are not sequential in it:
            // ReadyToPay (6) comes before Paid (4). Selection is matched by TypeId only. "Any
            // status" uses -1.
            List<SelectableItemDisplayModel> allPurchaseOrderStatusTypeList = new List<SelectableItemDisplayModel>
            {
                new SelectableItemDisplayModel{Description = GetTranslation("Any", false, false) + " " + GetTranslation("Status", false, true), TypeId = -1},
                new SelectableItemDisplayModel {Description = GetTranslation("Draft"), TypeId = 0},
                new SelectableItemDisplayModel { Description = GetTranslation("Released"), TypeId = 1},
                new SelectableItemDisplayModel {Description = GetTranslation("Accepted"), TypeId = 2},
                new SelectableItemDisplayModel {Description = GetTranslation("Billed"),  TypeId = 3},
                new SelectableItemDisplayModel { Description = GetTranslation("ReadyToPay"), TypeId = 6},
                new SelectableItemDisplayModel {Description = GetTranslation("Paid"), TypeId = 4},
                new SelectableItemDisplayModel { Description = GetTranslation("CreditUsed"), TypeId = 8},
                new SelectableItemDisplayModel { Description = GetTranslation("Declined"), TypeId = 7},
                new SelectableItemDisplayModel { Description = GetTranslation("Voided"), TypeId = 5}
            };

            PurchaseOrderStatusTypeList.ReplaceRange(allPurchaseOrderStatusTypeList);
        }

        private void BuildVarianceFilters()
        {
            // Here "Any type" uses TypeId 0, unlike the status list. If the translations are "Non"
            // and "Variance", the second entry reads "Non-variance".
            List<SelectableItemDisplayModel> allVarianceTypeList = new List<SelectableItemDisplayModel>
            {
                new SelectableItemDisplayModel{Description = GetTranslation("Any", false, false) + " " + GetTranslation("Type", false, true), TypeId = 0},
                new SelectableItemDisplayModel{Description = GetTranslation("Non") + "-" + GetTranslation("Variance").ToLowerInvariant(), TypeId = 2},
                new SelectableItemDisplayModel {Description = GetTranslation("Variance"), TypeId = 1}
            };

            VarianceTypeList.ReplaceRange(allVarianceTypeList);
        }

        private void SetPreviousSelectedFilters()
        {
            // FirstOrDefault gives null when the incoming TypeId is not in the list, which leaves
            // no selection. For example, a status TypeId of 4 selects the "Paid" entry.
            SelectedPurchaseOrderStatusType = PurchaseOrderStatusTypeList.FirstOrDefault(status => status.TypeId == _selectedFilterData.Status.TypeId);
            SelectedVarianceType = VarianceTypeList.FirstOrDefault(status => status.TypeId == _selectedFilterData.Variance.TypeId);

            // A new instance is used, so the in-place edits made by ReceiveData never touch
            // _selectedFilterData.Assignee from the transfer.
            SelectedAssignee = new SelectableItemDisplayModel
            {
                Description = _selectedFilterData.Assignee.Description,
                TypeId = _selectedFilterData.Assignee.TypeId
            };
        }

        private async Task PopoutToPurchaseOrdersPageAsync()
        {
            // The stored filter is replaced with the current selections. Assignee is passed by
            // reference, not copied.
            _selectedFilterData = new PurchaseOrdersFilterDataTransfer
            {
                Assignee = SelectedAssignee,
                Status = SelectedPurchaseOrderStatusType,
                Variance = SelectedVarianceType
            };

            // The filter is sent to the purchase orders view model before this page is popped.
            NavigationHelper.SendDataToModel<IPurchaseOrdersFilterPageViewModel, IPurchaseOrdersPageViewModel>(_selectedFilterData);
            await NavigationHelper.PopAsync(Navigation, false);
        }

        private async Task NavigateToAssigneeFilterPageAsync()
        {
            // Only the assignee TypeId is passed, in a new object, so the assignee page cannot
            // change SelectedAssignee directly.
            PurchaseOrdersFilterDataTransfer transferDataToSend = new PurchaseOrdersFilterDataTransfer
            {
                Assignee = new SelectableItemDisplayModel {TypeId = SelectedAssignee.TypeId}
            };

            await NavigationHelper.NavigateAsync<IPurchaseOrdersAssigneeFilterPageViewModel>(Navigation, transferDataToSend, false, null);
        }
        #endregion

        #region -- Receiving Data --
        /// <summary>
        /// Reacts only when the sender is the assignee filter page and the payload is a
        /// SelectableUserDisplayModel. AssigneeId maps onto TypeId. The existing SelectedAssignee
        /// is changed in place, so no PropertyChanged is raised for SelectedAssignee itself.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IPurchaseOrdersAssigneeFilterPageViewModel))
            {
                if (dataToReceive is DisplayModels.Defaults.SelectableUserDisplayModel assigneeDataToReceive)
                {
                    SelectedAssignee.Description = assigneeDataToReceive.Description;
                    SelectedAssignee.TypeId = assigneeDataToReceive.AssigneeId;
                }
            }
        }
        #endregion
    }
}
