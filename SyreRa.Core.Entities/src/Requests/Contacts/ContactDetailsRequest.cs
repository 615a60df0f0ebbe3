/*
 * Request naming one contact by ContactId, on top of the inherited contractor and user fields.
 */
namespace SyreRa.Core.Entities.Requests.Contacts
{
    public class ContactDetailsRequest : BaseRequest
    {
        public int ContactId { get; set; }
    }
}
