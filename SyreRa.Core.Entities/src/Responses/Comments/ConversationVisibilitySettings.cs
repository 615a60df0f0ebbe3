/*
 * Turns a raw visibility response into settings ready for display. The inherited lists are copied
 * with null replaced by an empty list. Assignable users are converted into UserInfo lists for
 * project partners, conversation partners and clients. The only constructor reads the response
 * field by field, so it needs a non-null response.
 */
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Projects;
using System.Collections.Generic;
using System.Linq;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class ConversationVisibilitySettings : ConversationVisibilitySettingsResponse
    {
        /// <summary>
        /// After this constructor the inherited list properties are not null. The three UserInfo
        /// lists stay null when their source list was null in the response.
        /// </summary>
        public ConversationVisibilitySettings(ConversationVisibilitySettingsResponse response)
        {
            AssignablePartnerList = response.AssignablePartnerList ?? new List<AssignableUser>();
            ClientConversationVisibilityType = response.ClientConversationVisibilityType;
            ConversationClientList = response.ConversationClientList ?? new List<AssignableUser>();
            ConversationMentionsList = response.ConversationMentionsList ?? new List<AssignableUser>();
            PartnerConversationVisibilityType = response.PartnerConversationVisibilityType;
            ConversationPartnerList = response.ConversationPartnerList ?? new List<ConversationPartner>();

            if (response.AssignablePartnerList != null)
            {
                ProjectPartners = response.AssignablePartnerList
                        .Select(partner => new UserInfo(partner))
                        .ToList();

                // The inner join keeps only the assignable partners whose AssigneeOId matches some
                // ContractorPartnerOId, in AssignablePartnerList order. A repeated partner id
                // repeats the match: assignable ids 5, 7, 9 and conversation ids 9, 7, 9 give 7,
                // 9, 9. The join reads the list that was already defaulted, so a null partner list
                // gives an empty result.
                ConversationPartners = response.AssignablePartnerList
                    .Join(ConversationPartnerList, assignableUser => assignableUser.AssigneeOId,
                    conversationPartner => conversationPartner.ContractorPartnerOId,
                    (assignableUser, conversationPartner) => assignableUser)
                .Select(partner => new UserInfo(partner))
                .ToList();
            }

            if (response.ConversationClientList != null)
                ConversationClients = response.ConversationClientList
                    .Select(client => new UserInfo(client))
                    .ToList();
        }

        public List<UserInfo> ProjectPartners { get; set; }
        public List<UserInfo> ConversationPartners { get; set; }
        public List<UserInfo> ConversationClients { get; set; }
    }
}
