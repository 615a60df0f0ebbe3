/*
 * A contact phone number with extension, its id, and phone type id and text.
 */
namespace SyreRa.Core.Entities.Shared
{
    public class ContactPhoneNumber
    {
        public string Extension { get; set; }
        public int PhoneId { get; set; }
        public string PhoneNumber { get; set; }
        public int PhoneTypeId { get; set; }
        public string PhoneTypeText { get; set; }
    }
}
