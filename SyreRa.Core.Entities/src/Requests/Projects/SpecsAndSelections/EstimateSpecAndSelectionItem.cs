/*
 * Holds one spec or selection item from an estimate: name, category, type, budget figures, notes
 * for the client and the trade partner, options, budget lines, attachments and user columns.
 * UpdateSelectionItemRequest carries one of these as SelectionToUpdate.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    public class EstimateSpecAndSelectionItem
    {
        /// <summary>
        /// Starts at -1, as CategoryId does, while SelectionId starts at 0.
        /// </summary>
        public int EstimateId { get; set; } = -1;

        public string Name { get; set; } = string.Empty;

        public int SelectionId { get; set; }

        public int CategoryId { get; set; } = -1;

        /// <summary>
        /// Each entry is an EstimateSelectionOption; the list starts empty rather than null.
        /// </summary>
        public List<EstimateSelectionOption> SelectionOptionList { get; set; } = new List<EstimateSelectionOption>();
        public SelectionItemType SelectionItemType { get; set; }

        public decimal OriginalBudgetPrice { get; set; }

        public decimal Allowance { get; set; }
        
        public bool IsMandatory { get; set; } = false;

        /// <summary>
        /// The text fields start as empty strings, so they are not null on a new instance.
        /// </summary>
        public string ClientNotes { get; set; } = string.Empty;

        public string TradePartnerNotes { get; set; } = string.Empty;

        public string Specification { get; set; } = string.Empty;

        public List<SpecAndSelectionCostLine> BudgetLineList { get; set; } = new List<SpecAndSelectionCostLine>();

        public List<FileAttachment> FileAttachmentList { get; set; } = new List<FileAttachment>();

        public List<EstimateUserColumn> EstimateUserColumnList { get; set; } = new List<EstimateUserColumn>();
        
        public bool IsUserAllowedToUpdateSelectionChoice { get; set; } = false;
        public bool IsDeclined { get; set; } = false;
    }
}
