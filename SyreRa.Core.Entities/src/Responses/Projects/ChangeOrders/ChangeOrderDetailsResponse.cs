/*
 * Wraps one change order's details with the project base price and price labels, financial
 * structure, PayPal link data, attachments, the view-financials flag and the other approved change
 * orders.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderDetailsResponse
    {
        public ChangeOrderDetails ChangeOrderDetails { get; set; }
        public decimal ProjectBasePrice { get; set; }
        public string ProjectBasePriceLabel { get; set; }
        public string ProjectTotalPriceLabel { get; set; }
        public ProjectFinancialStructure ProjectFinancialStructure { get; set; }
        /// <summary>
        /// Bound to the JSON key IsCOTiedToPayPal.
        /// </summary>
        [JsonProperty("IsCOTiedToPayPal")]
        public bool IsChangeOrderLinkedToPayPal { get; set; }
        public string PayPalLink { get; set; }
        /// <summary>
        /// Attachments start as an empty list. OtherApprovedChangeOrders has no initializer and
        /// stays null until set.
        /// </summary>
        public List<FileAttachment> FileAttachmentList { get; set; } = new List<FileAttachment>();
        public bool CanUserViewFinancials { get; set; }
        public List<ChangeOrder> OtherApprovedChangeOrders { get; set; }
    }
}
