namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Change order details for users who may not see financials: name, status and line items
    /// without amounts.
    /// </summary>
    public interface INoViewFinancialUserChangeOrderDetailsPageViewModel : IChangeOrderBasePageViewModel
    {
    }
}
