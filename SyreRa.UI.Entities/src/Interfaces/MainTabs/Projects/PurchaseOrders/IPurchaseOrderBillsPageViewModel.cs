/*
 * Contract for a purchase order's bills: a replaceable list of bill display models and the
 * currency symbol for their amounts.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
	public interface IPurchaseOrderBillsPageViewModel : INavigatingViewModel
	{
		ObservableRangeCollection<PurchaseOrderBillItemDisplayModel> BillsDisplayList { get; set; }
		string CurrencySymbol { get; set; }
	}
}
