/*
 * Mirrors the visibility settings as received: partner, client and mention users, partner ids, and
 * one visibility type each for clients and partners. Any list here may be null.
 * ConversationVisibilitySettings replaces null lists with empty ones.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class ConversationVisibilitySettingsResponse
    {
        public List<AssignableUser> AssignablePartnerList { get; set; }
        public ConversationVisibilityType ClientConversationVisibilityType { get; set; }
        public List<AssignableUser> ConversationClientList { get; set; }
        public List<AssignableUser> ConversationMentionsList { get; set; }
        public ConversationVisibilityType PartnerConversationVisibilityType { get; set; }
        public List<ConversationPartner> ConversationPartnerList { get; set; }
    }
}
