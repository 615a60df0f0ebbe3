/*
 * Declares what a page view model exposes: a settable list of two-row amount rows, a currency
 * symbol string and a page title.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrderPaymentsAndCreditsPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<DefaultTwoRowAmountDisplayModel> PaymentsOrCreditsDisplayList { get; set; }
        string CurrencySymbol { get; set; }
        string PageTitle { get; set; }
    }
}
