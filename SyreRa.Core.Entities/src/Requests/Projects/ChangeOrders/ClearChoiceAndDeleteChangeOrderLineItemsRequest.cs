/*
 * Names selection items on a change order, plus two flags: one to clear line item choices and one
 * to delete the selection items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.ChangeOrders
{
    public class ClearChoiceAndDeleteChangeOrderLineItemsRequest : ProjectBaseRequest
    {
        public List<int> SelectionItemIdList { get; set; }

        /// <summary>
        /// Sent as the JSON key ShouldClearChoice, so renaming the property leaves the key
        /// unchanged.
        /// </summary>
        [JsonProperty("ShouldClearChoice")]
        public bool ShouldClearLineItemChoices { get; set; }
        public int ChangeOrderId { get; set; }
        /// <summary>
        /// Likewise sent under the JSON key ShouldDeleteSelectionItem.
        /// </summary>
        [JsonProperty("ShouldDeleteSelectionItem")]
        public bool ShouldDeleteSelectionItems { get; set; }
    }
}
