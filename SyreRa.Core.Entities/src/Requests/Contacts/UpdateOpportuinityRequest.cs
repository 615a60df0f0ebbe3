using SyreRa.Core.Entities.Responses.Contacts;

namespace SyreRa.Core.Entities.Requests.Contacts
{
    /// <summary>
    /// Saves an opportunity under the contact it is edited for.
    /// </summary>
    public class UpdateOpportuinityRequest : BaseRequest
    {
        public int ContactId { get; set; }
        public ContactOpportunity Opportunity { get; set; }
    }
}
