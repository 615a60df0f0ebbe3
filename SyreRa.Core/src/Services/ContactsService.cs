/*
 * Wraps the server's Contacts endpoints. Each method gets a pre-filled request from the injected
 * HTTP helper's GetBaseRequest, sets the contact-specific fields, and posts it to a route built
 * from ControllerName plus an action name. It returns the deserialized reply. The class keeps no
 * state beyond the helper, so its methods can be called in any order. Most methods only read;
 * UpdateContact and UpdateOpportunity send changes and return an OperationResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Contacts;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Core.Services
{
    public class ContactsService : ServiceBase, IContactsService
    {
        /// <summary>
        /// Shared by every method; all network traffic in this class goes through it.
        /// </summary>
        private readonly IHttpHelper _httpHelper;

        public ContactsService(IHttpHelper httpHelper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// Forms the first segment of every route below, so changing it moves all of them at once.
        /// </summary>
        protected override string ControllerName => "Contacts";

        public async Task<List<ContactActivity>> GetContactActivities(int contactId)
        {
            var request = _httpHelper.GetBaseRequest<ContactDetailsRequest>();
            request.ContactId = contactId;

            return await _httpHelper
                .SendRequest<List<ContactActivity>, ContactDetailsRequest>(request,
                    $"{ControllerName}/GetContactActivities");
        }

        /// <summary>
        /// Uses the same request shape as GetContactActivities, but this route carries an "a/"
        /// prefix; keep the prefix when editing the path.
        /// </summary>
        public async Task<ContactDetails> GetContactDetails(int contactId)
        {
            var request = _httpHelper.GetBaseRequest<ContactDetailsRequest>();
            request.ContactId = contactId;

            return await _httpHelper
                .SendRequest<ContactDetails, ContactDetailsRequest>(request,
                    $"a/{ControllerName}/GetContactDetails");
        }

        public async Task<List<ContactOpportunity>> GetContactOpportunities(int contactId)
        {
            var request = _httpHelper.GetBaseRequest<ContactDetailsRequest>();
            request.ContactId = contactId;

            return await _httpHelper
                .SendRequest<List<ContactOpportunity>, ContactDetailsRequest>(request,
                    $"{ControllerName}/GetContactOpportunities");
        }

        public async Task<ContactWithDetails> GetContactWithDetails(int userOId)
        {
            // This lookup is keyed on a UserOId rather than a contact id, and it uses its own
            // request type.
            var request = _httpHelper.GetBaseRequest<ContactRequest>();
            request.UserOId = userOId;

            return await _httpHelper
                .SendRequest<ContactWithDetails, ContactRequest>(request,
                    $"{ControllerName}/GetContactWithDetails");
        }

        public async Task<List<Contact>> GetContacts()
        {
            // No filter fields are set, so the server receives only what GetBaseRequest supplies.
            var request = _httpHelper.GetBaseRequest<ContactsRequest>();

            return await _httpHelper
                .SendRequest<List<Contact>, ContactsRequest>(request, $"{ControllerName}/GetContacts");
        }

        public async Task<ContactTypes> GetContactTypes()
        {
            var request = _httpHelper.GetBaseRequest<ContactTypesRequest>();

            return await _httpHelper
                .SendRequest<ContactTypes, ContactTypesRequest>(request, $"{ControllerName}/GetContactTypes");
        }

        public async Task<OperationResult> UpdateContact(FullContact originalContact, FullContact updatedContact)
        {
            // The update is built almost entirely from updatedContact. Only PreviousSecondaryEmail
            // comes from originalContact, so the server gets both the old and the new secondary
            // email.
            var request = _httpHelper.GetBaseRequest<UpdateContactRequest>();
            // Non-positive type ids are sent as -1. For example, ContactTypeId 0 or -5 becomes -1,
            // while 3 stays 3.
            request.ContactTypeId = updatedContact.ContactTypeId > 0 ? updatedContact.ContactTypeId : -1;
            request.CompanyName = updatedContact.Company;
            request.ContactId = updatedContact.ContactId;
            request.FirstName = updatedContact.FirstName;
            request.LastName = updatedContact.LastName;
            request.NewSecondaryEmail = updatedContact.SecondaryEmail;
            request.PhoneNumberList = updatedContact.PhoneNumbers;
            request.PreviousSecondaryEmail = originalContact.SecondaryEmail;
            request.PrimaryEmailAddress = updatedContact.PrimaryEmail;
            // When the contact has no address, request.Address is left as GetBaseRequest returned
            // it instead of being built.
            if (updatedContact.Address != null)
            {
                // Copies into a fresh Address and replaces each null text field with string.Empty,
                // so a null AddressLine2 is sent as "". AddressId is copied unchanged.
                request.Address = new Address
                {
                    AddressId = updatedContact.Address.AddressId,
                    AddressLine1 = updatedContact.Address.AddressLine1 ?? string.Empty,
                    AddressLine2 = updatedContact.Address.AddressLine2 ?? string.Empty,
                    City = updatedContact.Address.City ?? string.Empty,
                    State = updatedContact.Address.State ?? string.Empty,
                    Country = updatedContact.Address.Country ?? string.Empty,
                    PostalCode = updatedContact.Address.PostalCode ?? string.Empty,
                };
            }

            return await _httpHelper.SendRequest<OperationResult, UpdateContactRequest>(request,
                $"a/{ControllerName}/UpdateContact");
        }

        public async Task<OperationResult> UpdateOpportunity(ContactOpportunity opportunity, int currentContactId)
        {
            // Sends the opportunity object whole, paired with the id of the contact passed in by
            // the caller.
            var request = _httpHelper.GetBaseRequest<UpdateOpportuinityRequest>();
            request.Opportunity = opportunity;
            request.ContactId = currentContactId;
            return await _httpHelper.SendRequest<OperationResult, UpdateOpportuinityRequest>(request,
                $"{ControllerName}/UpdateOpportunity");
        }
    }
}
