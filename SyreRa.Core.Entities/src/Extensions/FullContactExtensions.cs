/*
 * Copies a FullContact field by field. The deepCopy flag chooses whether the copy shares the
 * original's address and phone objects or gets its own. Shallow copying happens first, and the
 * deep step then replaces only the two reference members that edits could change through a shared
 * object.
 */
using System.Linq;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Shared;

namespace SyreRa.Core.Entities.Extensions
{
    public static class FullContactExtensions
    {
        /// <summary>
        /// Copies the contact. With deepCopy the address and the phone numbers are copied too, so
        /// edits to the copy leave the original untouched; without it the copy shares them.
        /// </summary>
        public static FullContact Clone(this FullContact contact, bool deepCopy)
        {
            // Every member is assigned here, so a shallow copy shares the Address object and the
            // PhoneNumbers collection with the source.
            var clone = new FullContact
            {
                Address = contact.Address,
                Company = contact.Company,
                ContactId = contact.ContactId,
                ContactTypeId = contact.ContactTypeId,
                ContactTypeName = contact.ContactTypeName,
                FirstName = contact.FirstName,
                ImageUrl = contact.ImageUrl,
                IsBelroVikUser = contact.IsBelroVikUser,
                LastName = contact.LastName,
                PhoneNumbers = contact.PhoneNumbers,
                PrimaryEmail = contact.PrimaryEmail,
                SecondaryEmail = contact.SecondaryEmail
            };

            if (!deepCopy)
                return clone;

            // A null address stays null in the copy.
            if (contact.Address != null)
            {
                clone.Address = new Address
                {
                    AddressId = contact.Address.AddressId,
                    AddressLine1 = contact.Address.AddressLine1,
                    AddressLine2 = contact.Address.AddressLine2,
                    City = contact.Address.City,
                    Country = contact.Address.Country,
                    State = contact.Address.State,
                    PostalCode = contact.Address.PostalCode
                };
            }

            // A null phone list stays null through ?.; otherwise each entry becomes a new object
            // in a new list, so two numbers give a two-item list unrelated to the source.
            clone.PhoneNumbers = contact.PhoneNumbers?.Select(phone => new ContactPhoneNumber
            {
                Extension = phone.Extension,
                PhoneId = phone.PhoneId,
                PhoneNumber = phone.PhoneNumber,
                PhoneTypeId = phone.PhoneTypeId,
                PhoneTypeText = phone.PhoneTypeText
            }).ToList();

            return clone;
        }
    }
}
