using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Shared;

namespace SyreRa.Core.Entities.Requests.Contacts
{
    /// <summary>
    /// Saves a contact's details. The previous secondary e-mail goes with the new one so the server
    /// sees both.
    /// </summary>
    public class UpdateContactRequest : BaseRequest
    {
        public int ContactId { get; set; }
        public int ContactTypeId { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public string PreviousSecondaryEmail { get; set; }
        public string NewSecondaryEmail { get; set; }
        public List<ContactPhoneNumber> PhoneNumberList { get; set; }
        public Address Address { get; set; }
    }
}
