/*
 * A contact summary together with its details. It inherits phones, emails and address from
 * ContactDetails and repeats Contact's eight fields itself, since it does not derive from Contact.
 */
namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class ContactWithDetails : ContactDetails
    {
        public string CompanyName { get; set; }
        public int ContactId { get; set; }
        public int BelroVikUserOId { get; set; }
        public int ContractorContactTypeId { get; set; }
        public string ContractorContactTypeName { get; set; }
        public string FirstName { get; set; }
        public string ImageUrl { get; set; }
        public string LastName { get; set; }
    }
}
