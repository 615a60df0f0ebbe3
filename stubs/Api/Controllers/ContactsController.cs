// Stand-in for the back-end server's Contacts controller: the contractor's contacts, their
// details, activities and opportunities, and their edits.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Requests.Contacts;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Shared;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of Contacts/ and a/Contacts/. Contacts are kept in "contacts" (ContactWithDetails
    /// with ContractorId), activities in "contactActivities" and opportunities in "opportunities"
    /// (with ContactId, and ProjectId for the associated project).
    /// </summary>
    public static class ContactsController
    {
        const string K = "Contacts/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<ContactsRequest>(K + "GetContacts", (r, c) =>
                Contacts(c).Select(k => WithType(c, k.ToObject<ContactWithDetails>())).Select(k => new Contact
                {
                    ContactId = k.ContactId, FirstName = k.FirstName, LastName = k.LastName, CompanyName = k.CompanyName, BelroVikUserOId = k.BelroVikUserOId > 0 ? k.BelroVikUserOId : -1,
                    ContractorContactTypeId = k.ContractorContactTypeId, ContractorContactTypeName = k.ContractorContactTypeName, ImageUrl = k.ImageUrl
                }).OrderBy(k => k.LastName).ThenBy(k => k.FirstName).ToList());

            app.Post<ContactTypesRequest>(K + "GetContactTypes", (r, c) => new ContactTypes { AvailableContactTypes = Types(c) });

            app.Post<ContactRequest>(K + "GetContactWithDetails", (r, c) =>
                WithType(c, (Contacts(c).FirstOrDefault(k => Store.Int(k, "BelroVikUserOId") == r.UserOId) ?? throw new ApiException(404)).ToObject<ContactWithDetails>()));

            app.Post<ContactDetailsRequest>("a/" + K + "GetContactDetails", (r, c) =>
            {
                ContactWithDetails contact = Find(c, r.ContactId).ToObject<ContactWithDetails>();
                return new ContactDetails { PhoneNumberList = contact.PhoneNumberList ?? new List<ContactPhoneNumber>(), Email1 = contact.Email1, Email2 = contact.Email2, Address = contact.Address };
            });

            app.Post<ContactDetailsRequest>(K + "GetContactActivities", (r, c) =>
            {
                Find(c, r.ContactId);
                return c.Store.Where("contactActivities", a => Store.Int(a, "ContactId") == r.ContactId).Select(a => a.ToObject<ContactActivity>())
                    .OrderByDescending(a => a.ActivityDateTime).ToList();
            });

            app.Post<ContactDetailsRequest>(K + "GetContactOpportunities", (r, c) =>
            {
                Find(c, r.ContactId);
                return c.Store.Where("opportunities", o => Store.Int(o, "ContactId") == r.ContactId).Select(o =>
                {
                    ContactOpportunity opportunity = o.ToObject<ContactOpportunity>();
                    JObject project = c.Store.Find("projects", "ProjectId", Store.Int(o, "ProjectId"));
                    if (c.CanSee(project)) opportunity.AssociatedProject = ProjectsController.BasicInfo(c, project);
                    return opportunity;
                }).ToList();
            });

            app.Post<UpdateContactRequest>("a/" + K + "UpdateContact", (r, c) =>
            {
                if (!c.IsContractorUser || !c.Permissions.CanEditContacts) return Replies.Failed();
                if (string.IsNullOrWhiteSpace(r.FirstName) && string.IsNullOrWhiteSpace(r.LastName) && string.IsNullOrWhiteSpace(r.CompanyName)) return Replies.Failed();
                if (r.ContactId > 0) Find(c, r.ContactId);
                JObject saved = c.Store.Save("contacts", "ContactId", new JObject
                {
                    ["ContactId"] = r.ContactId,
                    ["FirstName"] = r.FirstName,
                    ["LastName"] = r.LastName,
                    ["CompanyName"] = r.CompanyName,
                    ["ContractorContactTypeId"] = r.ContactTypeId > 0 && Types(c).ContainsKey(r.ContactTypeId) ? r.ContactTypeId : 0,
                    ["Email1"] = r.PrimaryEmailAddress,
                    ["Email2"] = r.NewSecondaryEmail,
                    ["PhoneNumberList"] = JArray.FromObject((r.PhoneNumberList ?? new List<ContactPhoneNumber>()).Where(p => !string.IsNullOrWhiteSpace(p.PhoneNumber))),
                    ["Address"] = r.Address == null ? null : JObject.FromObject(r.Address)
                }, new { c.ContractorId });
                return Replies.Ok(Store.Int(saved, "ContactId"));
            });

            app.Post<UpdateOpportuinityRequest>(K + "UpdateOpportunity", (r, c) =>
            {
                Find(c, r.ContactId);
                ContactOpportunity opportunity = r.Opportunity;
                if (opportunity == null || !c.IsContractorUser || !c.Permissions.CanEditContacts || string.IsNullOrWhiteSpace(opportunity.Title)) return Replies.Failed();
                if (opportunity.OpportunityId > 0 && Store.Int(c.Store.Find("opportunities", "OpportunityId", opportunity.OpportunityId), "ContactId") != r.ContactId) return Replies.Failed();
                int projectId = opportunity.AssociatedProject?.ProjectId ?? 0;
                opportunity.AssociatedProject = null;
                JObject saved = c.Store.Save("opportunities", "OpportunityId", opportunity, new { r.ContactId, ProjectId = projectId });
                return Replies.Ok(Store.Int(saved, "OpportunityId"));
            });
        }

        static List<JObject> Contacts(Caller c)
        {
            if (!c.IsContractorUser || !c.Permissions.CanViewContacts) throw new ApiException(403);
            return c.Store.Where("contacts", k => Store.Int(k, "ContractorId") == c.ContractorId);
        }

        static JObject Find(Caller c, int contactId) => Contacts(c).FirstOrDefault(k => Store.Int(k, "ContactId") == contactId) ?? throw new ApiException(404);

        static Dictionary<int, string> Types(Caller c) => (c.Contractor["ContactTypes"] as JObject)?.ToObject<Dictionary<int, string>>() ?? new Dictionary<int, string>();

        static ContactWithDetails WithType(Caller c, ContactWithDetails contact)
        {
            Types(c).TryGetValue(contact.ContractorContactTypeId, out string name);
            contact.ContractorContactTypeName = name ?? contact.ContractorContactTypeName;
            return contact;
        }
    }
}
