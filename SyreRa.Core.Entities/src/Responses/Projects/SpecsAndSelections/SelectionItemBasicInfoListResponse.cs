/*
 * List of selection items plus the display switches sent with them: which prices, budgets and line
 * items to show, the label text for the client price, and whether file uploads on selections are
 * allowed.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections
{
    public class SelectionItemBasicInfoListResponse
    {
        public List<SelectionItemBasicInfo> SelectionItemBasicInfoDTOList { get; set; }

        public bool ShowLineItems { get; set; }
        public bool ShowOriginalBudget { get; set; }
        public bool ShowOptionLineItemPrice { get; set; }
        public bool ShowRevisedBudget { get; set; }
        public bool ShowClientPrice { get; set; }
        public bool ShowDifferenceFromBudget { get; set; }
        public bool ShowOptionPrice { get; set; }
        public bool AllowFileUploadOnSelections { get; set; }
        public string ClientPriceLabelText { get; set; }
        public bool ShowOriginalBudgetLineItemPrice { get; set; }
    }
}
