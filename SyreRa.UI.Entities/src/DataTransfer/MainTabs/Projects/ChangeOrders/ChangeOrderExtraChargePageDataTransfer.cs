using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// Navigation data for the change order extra charge page: the details, the charge state, and
    /// whether the page was reached from the extra charge fee.
    /// </summary>
    public class ChangeOrderExtraChargePageDataTransfer
    {
        /// <summary>
        /// Navigated from Extra Charge Fee
        /// </summary>
        public bool IsFromExtraChargeFee { set; get; }

        /// <summary>
        /// Change Order Extra Charge State
        /// </summary>
        public ChangeOrderExtraChargeState ExtraChargeState { set; get; }

        /// <summary>
        /// Change order details
        /// </summary>
        public ChangeOrderDetails ChangeOrderDetails { set; get; }
    }
}
