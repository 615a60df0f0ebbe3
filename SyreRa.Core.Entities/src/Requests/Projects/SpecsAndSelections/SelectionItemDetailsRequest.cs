namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    /// <summary>
    /// Asks for the details of one selection.
    /// </summary>
    public class SelectionItemDetailsRequest : ProjectBaseRequest
    {
        public int SelectionId { get; set; }
    }
}
