/*
 * Holds one option of a spec or selection: its prices, cost lines, attachments and user columns,
 * plus flags for whether it is selected or declined, whether its price is TBD and whether file
 * upload is allowed. It does not derive from BaseRequest and sits inside
 * EstimateSpecAndSelectionItem.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.Financials;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    public class EstimateSelectionOption
    {
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// The id fields here start at -1, not 0, until they are assigned.
        /// </summary>
        public int EstimateId { get; set; } = -1;

        public int OptionNumber { get; set; } = -1;

        /// <summary>
        /// The lists start empty, not null, so code can add items right away unless something
        /// assigns null.
        /// </summary>
        public List<SpecAndSelectionCostLine> CostLines { get; set; } = new List<SpecAndSelectionCostLine>();

        public int OptionId { get; set; } = -1;

        public decimal Price { get; set; }

        public decimal RevisedBudgetPrice { get; set; }

        public decimal ClientPrice { get; set; }

        public decimal DifferenceFromBudget { get; set; }

        public bool IsDeclinedOption { get; set; }

        public bool IsSelected { get; set; } = false;

        public bool AllowFileUploadOnOption { get; set; }

        public bool PriceTBD { get; set; }

        public List<FileAttachment> FileAttachmentList { get; set; } = new List<FileAttachment>();

        public List<EstimateUserColumn> EstimateUserColumnList { get; set; } = new List<EstimateUserColumn>();
    }
}
