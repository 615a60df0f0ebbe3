/*
 * Adds nothing to BaseRequest, so only contractor and current-user fields are sent.
 */
namespace SyreRa.Core.Entities.Requests.Contacts
{
    public class ContactsRequest : BaseRequest { }
}
