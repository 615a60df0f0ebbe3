using SyreRa.UI.Entities.DisplayModels.Defaults;
using System;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders
{
    public class ChangeOrderLineItemDisplayModel : DefaultThreeRowDisplayModel
    {
        public decimal LineItemAmount { get; set; }

        /// <summary>
        /// A client-side key for the line item, kept separate from ItemId.
        /// </summary>
        public Guid TemporaryGuid { get; set; }
    }
}
