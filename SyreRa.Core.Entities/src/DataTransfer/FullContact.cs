/*
 * Holds one contact's full details as a flat transfer shape: ids, type, names, company, two
 * emails, image link, address, phone numbers and the IsBelroVikUser flag.
 */
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Shared;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.DataTransfer
{
    public class FullContact
    {
        public Address Address { get; set; }
        public string Company { get; set; }
        public int ContactId { get; set; }
        public int ContactTypeId { get; set; }
        public string ContactTypeName { get; set; }
        public string FirstName { get; set; }
        public string ImageUrl { get; set; }
        public bool IsBelroVikUser { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<ContactPhoneNumber> PhoneNumbers { get; set; }
        public string PrimaryEmail { get; set; }
        public string SecondaryEmail { get; set; }
    }
}
