/*
 * Produces an editable copy of a contact display model so changes can be made without altering the
 * source instance. Clone creates an empty model and hands it to CopyValuesFrom, which does all the
 * copying. CopyValuesFrom can also be called on its own to push values into an existing model.
 */
using SyreRa.UI.Entities.DisplayModels.Contacts;

namespace SyreRa.UI.Entities.Extensions
{
    public static class CloningExtensions
    {
        /// <summary>
        /// A new contact with the values of the given one, for editing without touching it.
        /// </summary>
        public static FullContactDisplayModel Clone(this FullContactDisplayModel contactToClone)
        {
            var clonedContact = new FullContactDisplayModel();
            clonedContact.CopyValuesFrom(contactToClone);
            return clonedContact;
        }

        /// <summary>
        /// Assigns each property from the source in turn. Phone numbers are the exception: they are
        /// loaded into the target's own PhoneNumbers collection through ReplaceRange instead of the
        /// collection being reassigned, so the target keeps its collection instance.
        /// </summary>
        public static void CopyValuesFrom(this FullContactDisplayModel clonedContact, FullContactDisplayModel contactToClone)
        {
            clonedContact.Activities = contactToClone.Activities;
            clonedContact.Address = contactToClone.Address;
            clonedContact.Company = contactToClone.Company;
            clonedContact.ContactId = contactToClone.ContactId;
            clonedContact.ContactTypeId = contactToClone.ContactTypeId;
            clonedContact.ContactTypeName = contactToClone.ContactTypeName;
            clonedContact.FirstName = contactToClone.FirstName;
            clonedContact.ImageBytes = contactToClone.ImageBytes;
            clonedContact.ImageUrl = contactToClone.ImageUrl;
            clonedContact.LastName = contactToClone.LastName;
            clonedContact.PhoneNumbers.ReplaceRange(contactToClone.PhoneNumbers);
            clonedContact.PrimaryEmail = contactToClone.PrimaryEmail;
            clonedContact.SecondaryEmail = contactToClone.SecondaryEmail;
            clonedContact.IsBelroVikUser = contactToClone.IsBelroVikUser;
            clonedContact.ContactId = contactToClone.ContactId;
        }
    }
}
