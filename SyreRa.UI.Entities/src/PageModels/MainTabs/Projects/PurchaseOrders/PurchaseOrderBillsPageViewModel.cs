/*
 * Turns a list of purchase order bills, handed over during navigation, into display rows with the
 * project's currency symbol. The TransferredData setter stores the bills. The shared Load/Retry
 * command then sorts them newest first, maps each one to a display model and fills
 * BillsDisplayList. ClearModelData empties the rows but keeps the stored bills, so a later load
 * rebuilds the same rows. Load expects TransferredData to have supplied a list first.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
    public class PurchaseOrderBillsPageViewModel : NavigatingViewModel, IPurchaseOrderBillsPageViewModel, INavigatingViewModel
    {
        /// <summary>
        /// Set only through TransferredData, and replaced by a re-sorted copy on each load.
        /// </summary>
        private List<PurchaseOrderBill> _purchaseOrderBills;
        private string _currencySymbol;
        private readonly ICurrentProjectHelper _currentProjectHelper;

        public PurchaseOrderBillsPageViewModel(ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : 
            base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            BillsDisplayList = new ObservableRangeCollection<PurchaseOrderBillItemDisplayModel>();
            // Load and Retry are the same command, so a retry repeats the sort and mapping over
            // the bills already held and fetches nothing new.
            Load = Retry = BaseCommand.FromTask(LoadDataAsync);

            _currentProjectHelper = currentProjectHelper;
        }

        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        private async Task ResetUIAsync()
        {
            BillsDisplayList.Clear();

            await Task.CompletedTask;
        }

        public ObservableRangeCollection<PurchaseOrderBillItemDisplayModel> BillsDisplayList { get; set; }

        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                _currencySymbol = value;
                OnPropertyChanged(nameof(CurrencySymbol));
            }
        }

        public override object TransferredData
        {
            set
            {
                // Any other payload, including null, is ignored and leaves the previously held
                // list in place.
                if (!(value is List<PurchaseOrderBill> purchaseOrderBills))
                    return;

                _purchaseOrderBills = purchaseOrderBills;
            }
        }

        private async Task LoadDataAsync()
        {
            // LoadCompleted is cleared before IsBusy is raised, and the order is reversed at the
            // end, so a completed state never shows while the rows are being rebuilt.
            LoadCompleted = false;
            IsBusy = true;

            // Newest bill comes first; OrderByDescending is stable, so bills with the same date
            // keep the order they arrived in.
            _purchaseOrderBills = _purchaseOrderBills.OrderByDescending(x => x.BillDate).ToList();

            // ReplaceRange swaps the whole contents in one batch instead of adding rows one by
            // one.
            BillsDisplayList.ReplaceRange(_purchaseOrderBills.Select(GetPurchaseOrderBill));

            CurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;

            LoadCompleted = true;
            IsBusy = false;

            await Task.CompletedTask;
        }

        private PurchaseOrderBillItemDisplayModel GetPurchaseOrderBill(PurchaseOrderBill purchaseOrderBill) => new PurchaseOrderBillItemDisplayModel
        {
            FirstLabelText = purchaseOrderBill.BillNumber.IsBlank()
                ? GetTranslation("Bill")
                : $"{GetTranslation("Bill_Number")} {purchaseOrderBill.BillNumber}",
            SecondLabelText = purchaseOrderBill.BillDate.ToString(UserInfo.DateFormat, true),
            ThirdLabelText = GetReadyToPayStatusString(purchaseOrderBill.IsReadyToPay),
            IsReadyToPay = purchaseOrderBill.IsReadyToPay,
            Amount = purchaseOrderBill.Total,
            ItemId = purchaseOrderBill.PurchaseOrderBillId
        };

        private string GetReadyToPayStatusString(bool isReadyToPay)
        {
            // False gives the "Not" translation and the "ReadyToPay" translation joined by a
            // space.
            return isReadyToPay ? $"{GetTranslation("ReadyToPay")}" : $"{GetTranslation("Not")} {GetTranslation("ReadyToPay")}";
        }

        /// <summary>
        /// Forwards to the base IsBusy, so callers using the interface read and write the same
        /// flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
    }
}
