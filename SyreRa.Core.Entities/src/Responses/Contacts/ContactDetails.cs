/*
 * A contact's phone number list, two email fields and an Address. ContactWithDetails extends it
 * with the contact summary fields.
 */
using SyreRa.Core.Entities.Shared;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class ContactDetails
    {
        public List<ContactPhoneNumber> PhoneNumberList { get; set; }
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public Address Address { get; set; }
    }
}
