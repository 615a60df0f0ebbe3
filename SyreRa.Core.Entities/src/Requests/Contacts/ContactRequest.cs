/*
 * Request adding UserOId to the inherited contractor and current-user fields.
 */
namespace SyreRa.Core.Entities.Requests.Contacts
{
    public class ContactRequest : BaseRequest 
    {
        public int UserOId { get; set; }
    }
}
