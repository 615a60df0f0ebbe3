/*
 * Request with no fields beyond the inherited contractor and current-user ones.
 */
namespace SyreRa.Core.Entities.Requests.Contacts
{
    public class ContactTypesRequest : BaseRequest { }
}
