/*
 * One conversation search hit: the matched item and a related item, each with an id, name and
 * SearchItemType, plus the first highlighted match, a link and the related item's date.
 */
using SyreRa.Core.Entities.Enums;
using System;

namespace SyreRa.Core.Entities.Responses.Conversations
{
    public class ProjectConversationSearchResult
    {
        public string FirstHighlightedMatch { get; set; }
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public SearchItemType ItemType { get; set; }
        public string LinkUrl { get; set; }
        public DateTime RelatedItemDate { get; set; }
        public int RelatedItemId { get; set; }
        public string RelatedItemName { get; set; }
        public SearchItemType RelatedItemType { get; set; }
    }
}
