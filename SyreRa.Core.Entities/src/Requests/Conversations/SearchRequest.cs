/*
 * Carries a search term scoped to one project, caps on sentence length and result count, and the
 * strings meant to go before and after each match.
 */
namespace SyreRa.Core.Entities.Requests.Conversations
{
    public class SearchRequest : BaseRequest
    {
        public string SearchTerm { get; set; }
        public int ProjectId { get; set; }
        public int MaxSentenceLength { get; set; }
        public int MaxResultsToReturn { get; set; }
        public string MatchHiglightPreTag { get; set; }
        public string MatchHiglightPostTag { get; set; }
    }
}
