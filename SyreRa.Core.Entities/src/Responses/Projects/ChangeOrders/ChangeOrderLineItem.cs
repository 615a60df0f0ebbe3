/*
 * One line in a change order: category, name, chosen option, price, allowance and difference. It
 * is tied to a selection item by id and source type, and TemporaryGuid holds a Guid alongside the
 * numeric line id.
 */
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using System;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderLineItem
    {
        public string Category { get; set; }
        public int ChangeOrderLineItemId { get; set; }
        public decimal Price { get; set; }
        public string Name { get; set; }
        public string Choice { get; set; }
        public decimal Difference { get; set; }
        public decimal Allowance { get; set; }
        public int SelectionItemOId { get; set; }
        public Guid TemporaryGuid { get; set; }
        public SelectionItemSourceType SelectionItemSourceType { get; set; }
    }
}
