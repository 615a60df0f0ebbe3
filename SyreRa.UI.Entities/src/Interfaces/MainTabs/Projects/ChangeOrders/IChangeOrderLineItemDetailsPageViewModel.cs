/*
 * Holds one line item display model and two decimals, ClientPriceOrRevisedBudget and
 * AllowanceOrBudget, each with its own label text, plus a DifferenceAmount. The contract computes
 * nothing, so implementations set all three amounts, the project currency and the title.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderLineItemDetailsPageViewModel : INavigatingViewModel
    {
        ChangeOrderLineItemDisplayModel LineItemDisplay { get; set; }
        decimal ClientPriceOrRevisedBudget { get; set; }
        decimal AllowanceOrBudget { get; set; }
        decimal DifferenceAmount { get; set; }
        string AllowanceOrBudgetDisplayText { get; set; }
        string ClientPriceOrRevisedBudgetDisplayText { get; set; }
        string ProjectCurrency { get; set; }
        string PageTitle { get; set; }
    }
}
