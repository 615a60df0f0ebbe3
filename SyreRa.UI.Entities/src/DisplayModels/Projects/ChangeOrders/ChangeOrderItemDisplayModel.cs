using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders
{
    /// <summary>
    /// A change order list row that adds status, payment state and an optional total.
    /// </summary>
    public class ChangeOrderItemDisplayModel : DefaultThreeRowDisplayModel
    {
        public ChangeOrderStatusType ChangeOrderStatus { get; set; }

        public ChangeOrderPaymentStatus PaymentStatus { get; set; }

        public decimal? TotalAmount { get; set; }

        public string GroupHeader { get; set; }
        
        public string Reason { get; set; }
    }
}
