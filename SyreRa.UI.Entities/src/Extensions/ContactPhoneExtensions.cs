using System.Collections.Generic;
using System.Linq;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Shared;
using SyreRa.UI.Entities.DisplayModels.Contacts;

namespace SyreRa.UI.Entities.Extensions
{
    /// <summary>
    /// Moves a contact's phone numbers between FullContact and the display models the contact
    /// screens edit.
    /// </summary>
    public static class ContactPhoneExtensions
    {
        /// <summary>
        /// Replaces the contact's phone numbers with the given ones.
        /// </summary>
        public static void CopyContactPhones(this FullContact contact, IEnumerable<PhoneNumberDisplayModel> phoneNumbers)
        {
            contact.PhoneNumbers = (phoneNumbers ?? Enumerable.Empty<PhoneNumberDisplayModel>())
                .Select(p => new ContactPhoneNumber
                {
                    Extension = p.Extension,
                    PhoneId = p.PhoneId,
                    PhoneNumber = p.PhoneNumber,
                    PhoneTypeId = p.PhoneTypeId,
                    PhoneTypeText = p.PhoneTypeText
                })
                .ToList();
        }

        /// <summary>
        /// The contact's phone numbers as display models; none when the contact has no list.
        /// </summary>
        public static IEnumerable<PhoneNumberDisplayModel> GetContactPhones(this FullContact contact)
        {
            return (contact.PhoneNumbers ?? new List<ContactPhoneNumber>())
                .Select(p => new PhoneNumberDisplayModel
                {
                    Extension = p.Extension,
                    PhoneId = p.PhoneId,
                    PhoneNumber = p.PhoneNumber,
                    PhoneTypeId = p.PhoneTypeId,
                    PhoneTypeText = p.PhoneTypeText
                })
                .ToList();
        }
    }
}
