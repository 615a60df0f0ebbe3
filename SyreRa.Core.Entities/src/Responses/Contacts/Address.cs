/*
 * A postal address with a numeric id. The street lines, city, state, postal code and country are
 * all free text.
 */
namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class Address
    {
        public int AddressId { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
    }
}
