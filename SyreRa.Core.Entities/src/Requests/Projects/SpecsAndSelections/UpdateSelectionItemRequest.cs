/*
 * Sends an edited selection item for a project, with an option to change the chosen option, and
 * new files for the selection and for the option.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    public class UpdateSelectionItemRequest : ProjectBaseRequest
    {
        public bool UpdateChoice { get; set; } = false;
        /// <summary>
        /// Starts at -1, and UpdateChoice starts as false.
        /// </summary>
        public int ChoosenOptionId { get; set; } = -1;
        public EstimateSpecAndSelectionItem SelectionToUpdate { get; set; }
        public List<FileAttachment> NewFilesForSelection { get; set; } = new List<FileAttachment>();
        public List<FileAttachment> NewFilesForOption { get; set; } = new List<FileAttachment>();
    }
}
