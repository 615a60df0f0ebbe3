/*
 * Accounting-link flags and an accounting system display name for a change order. The flags start
 * false and the name starts empty, not null.
 */
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderAccountingConfig
    {
        public bool CanLinkCOToAccountingSystem { get; set; } = false;
        public bool IsCOLinkedToAccountingSystem { get; set; } = false;

        public string AccountingSystemDisplayName { get; set; } = string.Empty;
    }
}
