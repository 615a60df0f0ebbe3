/*
 * Basic contact summary: company, first and last name, image link, contact type id and name, and
 * the linked BelroVikUserOId. ContactWithDetails repeats these same eight fields.
 */
namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class Contact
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
