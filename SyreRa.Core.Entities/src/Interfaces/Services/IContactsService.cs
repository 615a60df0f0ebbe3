/*
 * Declares contact reads (details, activities, types and opportunities for a contact id) and two
 * updates that return OperationResult. UpdateContact takes both the original and the updated
 * FullContact, and UpdateOpportunity takes the opportunity with the contact id it belongs to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Contacts;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IContactsService
    {
        Task<ContactWithDetails> GetContactWithDetails(int userOId);
        Task<List<Contact>> GetContacts();
        Task<ContactDetails> GetContactDetails(int currentContactContactId);
        Task<List<ContactActivity>> GetContactActivities(int currentContactContactId);
        Task<ContactTypes> GetContactTypes();
        Task<OperationResult> UpdateContact(FullContact originalContact, FullContact updatedContact);
        Task<List<ContactOpportunity>> GetContactOpportunities(int currentContactId);
        Task<OperationResult> UpdateOpportunity(ContactOpportunity opportunity, int currentContactId);
    }
}
