/*
 * Posts a quick reply from a comment notification straight to the back-end. It resolves the
 * communication service from the shared container, fetches the thread's visibility settings, maps
 * them into an UpdateCommentRequest and sends it. A null or invalid response becomes an exception
 * for the caller. The settings call must finish first, because both visibility flags and the
 * partner ID list come from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.PushNotifications;
using SyreRa.Core.Initializers;

namespace SyreRa.UI.Entities.PushNotifications
{
    /// <summary>
    /// Sends the reply typed into a message notification without opening the app.
    /// </summary>
    public static class QuickReplyHelper
    {
        /// <summary>
        /// Posts the reply on the notification's thread with the visibility a new message of that
        /// thread gets in the app. Throws when the back-end rejects it.
        /// </summary>
        public static async Task SendQuickReply(string reply, CommentNotificationPayload payload)
        {
            var communicationService = CoreInitializer.Container.Resolve<ICommunicationService>();

            // ConversationVisibilitySettings wraps the service response, and its visibility types
            // and partner list feed the request below.
            var settings = new ConversationVisibilitySettings(await communicationService.GetConversationVisibilitySettings(
                payload.CommentFK, 0, payload.CommentType, payload.ProjectId, true, false));

            // Reply text, time and thread come from the notification. When ConversationPartners is
            // null the partner ID array is empty, and mentions and attachments are always empty.
            var request = new UpdateCommentRequest
            {
                AssociationId = payload.CommentFK,
                CommentType = payload.CommentType,
                ProjectId = payload.ProjectId,
                CommentText = reply,
                CommentDateTime = DateTime.Now,
                IsVisibleToClient = IsVisible(settings.ClientConversationVisibilityType),
                IsVisibleToPartner = IsVisible(settings.PartnerConversationVisibilityType),
                CommentContractorPartnerIdList = (settings.ConversationPartners ?? new List<Core.Entities.Responses.Authentication.UserInfo>()).Select(p => p.UserOId).ToArray(),
                AtMentionedUserList = new List<AssignableUser>(),
                FileAttachmentList = Array.Empty<FileAttachmentRequest>()
            };

            var result = await communicationService.UpdateComment(request);
            // A missing result and one flagged ValidationError both throw, so a task that
            // completes normally means the comment was accepted.
            if (result == null || result.ValidationError)
                throw new InvalidOperationException("The reply was not accepted.");
        }

        /// <summary>
        /// Only Everyone and HomeOwnerAndSelectedPartners count as visible, and every other type,
        /// including NotAvailable, yields false.
        /// </summary>
        private static bool IsVisible(Core.Entities.Enums.ConversationVisibilityType visibilityType)
        {
            return visibilityType == Core.Entities.Enums.ConversationVisibilityType.Everyone
                || visibilityType == Core.Entities.Enums.ConversationVisibilityType.HomeOwnerAndSelectedPartners;
        }
    }
}
