/*
 * A project's change order list plus three permission flags: editing financials, viewing
 * financials, and adding or editing change orders.
 */
using SyreRa.Core.Entities.Enums;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderListResponse
    {
        public List<ChangeOrder> ChangeOrderList { get; set; }
        public bool CanEditFinancials { get; set; }
        public bool CanUserViewFinancials { get; set; }
        public bool CanUsersAddEditChangeOrders { get; set; }
    }
}
