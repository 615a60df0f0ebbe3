using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Data transfer object to use when navigating to Change Order Line Item Details Page.
    /// </summary>
    public class ChangeOrderLineItemDetailsPageDataTransfer
    {
        /// <summary>
        /// Get/set the display items.
        /// </summary>
        public ChangeOrderLineItem LineItemDetailToShow { set; get; }

        /// <summary>
        /// Used for determining label visibility on the page
        /// </summary>
        public ProjectFinancialStructure ProjectFinancialStructure { get; set; }
    }
}
