// Stand-in for the back-end server's CoConMobileApp controller: sign-in, tokens, user info,
// device registration, maintenance mode, bids and conversations. (The project-list and
// notification-setting actions that the app also posts under CoConMobileApp/, through
// base.ControllerName in its Projects and Settings services, are in ProjectsController and
// SettingsController.)
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Requests.Auth;
using SyreRa.Core.Entities.Requests.Bids;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Requests.Conversations;
using SyreRa.Core.Entities.Requests.Notifications;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Bids;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Conversations;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of CoConMobileApp/.
    /// </summary>
    public static class CoConMobileAppController
    {
        const string C = "CoConMobileApp/";

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            #region Sign-in and session

            app.Post<ValidateUserRequest>(C + "ValidateUser", (r, c) =>
            {
                JObject user = c.Store.Where("users", u => string.Equals((string)u["Email"], r.UserName, StringComparison.OrdinalIgnoreCase)
                    && (string)u["Password"] == r.Password && ((bool?)u["IsActive"] ?? true)).FirstOrDefault();
                var data = new UserData((UserData)null);
                if (user == null) return data;

                user["PreviousLoginDate"] = user["LastLoginDate"];
                user["LastLoginDate"] = DateTime.Now;
                data.UserIsValid = true;
                data.UserId = Store.Int(user, "UserOId");
                data.ContractorId = Store.Int(user, "ContractorId");
                data.CurrentUserType = Caller.TypeOf(user);
                data.ValidationToken = c.Store.IssueToken(data.UserId);
                data.LastRefreshTime = DateTime.UtcNow;
                data.DoesUserHaveMultipleAccounts = c.Store.Where("users", u => string.Equals((string)u["Email"], r.UserName, StringComparison.OrdinalIgnoreCase)).Count > 1;
                return data;
            }, false);

            // A token the server doesn't hold (an unknown or expired session) gets a rejection
            // reply, not 401: the app then signs out and leads to sign-in.
            app.Post<BaseRequest>(C + "UpdateUserLogin/{userId}", (r, c) =>
            {
                if (c.User == null) return new UpdateUserLastLoginDateTimeResponse { ValidationError = true, ValidationErrorList = new int[0] };
                if (c.RouteId("userId") != c.UserId) throw new ApiException(403);
                c.User["LastLoginDate"] = DateTime.Now;
                c.Token = c.Store.IssueToken(c.UserId);
                return new UpdateUserLastLoginDateTimeResponse
                {
                    CurrentUserType = c.Type,
                    UserId = c.UserId,
                    ValidationToken = c.Token,
                    IsClosedForMaintenance = (bool?)c.Store.Value("maintenance") ?? false,
                    ValidationErrorList = new int[0]
                };
            }, false);

            app.Post<object>(C + "IsSiteUnderMaintenanceMode", (r, c) => (bool?)c.Store.Value("maintenance") ?? false, false);

            app.Post<ResetRequest>(C + "ResetUserPassword", (r, c) =>
            {
                JObject user = c.Store.Where("users", u => string.Equals((string)u["Email"], r.EmailAddress, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (user == null) return Replies.Failed();
                c.Store.Items("passwordResets").Add(new JObject { ["Email"] = r.EmailAddress, ["Date"] = DateTime.Now });
                return Replies.Ok(Store.Int(user, "UserOId"));
            }, false);

            app.Post<BaseRequest>(C + "GetUserInfo/{userId}", (r, c) =>
            {
                JObject user = c.Users(u => Store.Int(u, "UserOId") == c.RouteId("userId")).FirstOrDefault() ?? throw new ApiException(404);
                return Caller.InfoOf(user);
            });

            app.Post<BaseRequest>(C + "GetContractorUserInfo/{userId}", (r, c) =>
            {
                JObject user = c.Users(u => Store.Int(u, "UserOId") == c.RouteId("userId")).FirstOrDefault() ?? throw new ApiException(404);
                ContractorUserInfo info = c.Contractor.ToObject<ContractorUserInfo>();
                List<JObject> projects = c.Store.Where("projects", p => Store.Int(p, "ContractorId") == c.ContractorId);
                info.ContractorActiveProjectCount = projects.Count(p => p["Status"]?.ToObject<ProjectStatus>() == ProjectStatus.Active);
                info.ContractorProspectProjectCount = projects.Count(p => p["Status"]?.ToObject<ProjectStatus>() == ProjectStatus.Prospect);
                info.NumberOfClientProjectsUsed = projects.Count(p => Store.Ints(p, "ClientIds").Any());
                info.NumberOfNoClientProjectsUsed = projects.Count - info.NumberOfClientProjectsUsed;
                info.UserAddDate = (string)user["UserAddDate"];
                info.UserIsDefaultContractorUser = (bool?)user["IsDefaultContractorUser"] ?? false;
                return info;
            });

            app.Post<RegisterDeviceRequest>(C + "RegisterDevice", (r, c) =>
            {
                c.Store.Items("devices").Where(d => Store.Int((JObject)d, "UserId") == c.UserId && (string)d["MobileDeviceIdentifier"] == r.MobileDeviceIdentifier).ToList().ForEach(d => d.Remove());
                c.Store.Items("devices").Add(new JObject
                {
                    ["UserId"] = c.UserId,
                    ["MobileDeviceIdentifier"] = r.MobileDeviceIdentifier,
                    ["MobileDevicePNSToken"] = r.MobileDevicePNSToken,
                    ["MobileDeviceType"] = (int)r.MobileDeviceType
                });
                return Replies.Ok(c.UserId);
            });

            app.Post<RegisterDeviceRequest>(C + "UnregisterDevice", (r, c) =>
            {
                var devices = c.Store.Items("devices").Where(d => Store.Int((JObject)d, "UserId") == c.UserId && (string)d["MobileDevicePNSToken"] == r.MobileDevicePNSToken).ToList();
                // A device the server doesn't hold leaves nothing to remove: that is done too.
                devices.ForEach(d => d.Remove());
                return Replies.Ok(c.UserId);
            });

            #endregion

            #region Bids

            app.Post<BidRequestBasicInfoRequest>(C + "GetBidRequestBasicInfoList", (r, c) =>
            {
                c.Project(r.ProjectId);
                return c.Store.Where("bidRequests", b => Store.Int(b, "ProjectId") == r.ProjectId).Select(b => b.ToObject<BidRequestBasicInfo>())
                    .Where(b => r.BidRequestStatusList == null || !r.BidRequestStatusList.Any() || r.BidRequestStatusList.Contains(b.BidRequestStatus)).ToList();
            });

            app.Post<BidBidderConversationListRequest>(C + "GetBidBidderConversationList", (r, c) =>
            {
                BidRequest(c, r.BidRequestId);
                return c.Store.Where("bidders", b => Store.Int(b, "BidRequestId") == r.BidRequestId && (c.IsContractorUser || Store.Int(b, "UserOId") == c.UserId)).Select(b =>
                {
                    BidBidderConversation conversation = b.ToObject<BidBidderConversation>();
                    JObject latest = Thread(c, conversation.BidderId, CommentType.Bidder).LastOrDefault();
                    conversation.HasConversation = latest != null;
                    conversation.ConversationDescription = (string)latest?["CommentText"];
                    conversation.ConversationDateTime = (DateTime?)latest?["CommentDateTime"] ?? default;
                    return conversation;
                }).ToList();
            });

            app.Post<BidIdRequest>(C + "GetBidRequestIdForBidder", (r, c) =>
            {
                JObject bidder = c.Store.Find("bidders", "BidderId", r.BidderId) ?? throw new ApiException(404);
                BidRequest(c, Store.Int(bidder, "BidRequestId"));
                return new BidIdResponse { BidderId = r.BidderId, BidRequestId = Store.Int(bidder, "BidRequestId") };
            });

            app.Post<UpdateBidCommentRequest>(C + "UpdateBidComment", (r, c) =>
            {
                BidRequest(c, r.BidRequestId);
                List<int> bidderIds = r.SendToAllBidders
                    ? c.Store.Where("bidders", b => Store.Int(b, "BidRequestId") == r.BidRequestId).Select(b => Store.Int(b, "BidderId")).ToList()
                    : new List<int> { r.BidderId };
                int commentId = 0;
                foreach (int bidderId in bidderIds)
                    commentId = AddComment(c, r.ProjectId, bidderId, CommentType.Bidder, r.CommentText, DateTime.Now, r.IsVisibleToClient, r.IsVisibleToPartner,
                        r.FileAttachmentList?.Select(f => f.FileName), r.AtMentionedUserList);
                return new UpdateCommentOperationResult { ItemId = commentId, ValidationErrorList = new List<int>() };
            });

            #endregion

            #region Conversations

            app.Post<ProjectConversationRequest>(C + "GetProjectConversationList", (r, c) =>
            {
                c.Project(r.ProjectId);
                List<ProjectConversation> conversations = c.Store.Where("comments", m => Store.Int(m, "ProjectId") == r.ProjectId && c.CanSeeItem(m))
                    .GroupBy(m => (Store.Int(m, "CommentFK"), Type(m)))
                    .Select(g => g.OrderBy(m => (DateTime?)m["CommentDateTime"]).Last())
                    .Select(m =>
                    {
                        JObject author = c.Store.Find("users", "UserOId", Store.Int(m, "UserOId"));
                        return new ProjectConversation
                        {
                            AssociatedItemName = ItemName(c.Store, Type(m), Store.Int(m, "CommentFK")),
                            CommentDateTime = (DateTime?)m["CommentDateTime"] ?? default,
                            CommentFK = Store.Int(m, "CommentFK"),
                            CommentOrQuestionId = Type(m) == CommentType.Question ? Store.Int(m, "CommentFK") : Store.Int(m, "CommentOId"),
                            CommentText = (string)m["CommentText"],
                            CommentType = Type(m),
                            IsQuestion = Type(m) == CommentType.Question,
                            UserFirstName = (string)author?["FirstName"],
                            UserLastName = (string)author?["LastName"]
                        };
                    }).ToList();
                // Questions that have no comment yet show as their own conversation to callers whose
                // project menu holds the questions.
                bool seesQuestions = c.IsContractorUser || (c.Contractor["ProjectMenu"] as JArray ?? new JArray()).OfType<JObject>()
                    .Any(m => m["MenuItemType"]?.ToObject<MenuItemType>() == MenuItemType.Question && c.SeesMenuItem(m));
                conversations.AddRange(c.Store.Where("questions", q => seesQuestions && Store.Int(q, "ProjectId") == r.ProjectId
                        && !conversations.Any(v => v.IsQuestion && v.CommentFK == Store.Int(q, "QuestionId")))
                    .Select(q =>
                    {
                        JObject author = c.Store.Find("users", "UserOId", Store.Int(q["QuestionUserInfo"] as JObject, "UserOId"));
                        return new ProjectConversation
                        {
                            AssociatedItemName = (string)q["QuestionText"],
                            CommentDateTime = (DateTime?)q["QuestionDate"] ?? default,
                            CommentFK = Store.Int(q, "QuestionId"),
                            CommentOrQuestionId = Store.Int(q, "QuestionId"),
                            CommentText = (string)q["QuestionText"],
                            CommentType = CommentType.Question,
                            IsQuestion = true,
                            UserFirstName = (string)author?["FirstName"],
                            UserLastName = (string)author?["LastName"]
                        };
                    }));
                return conversations.OrderByDescending(v => v.CommentDateTime).ToList();
            });

            app.Post<ConversationThreadRequest>(C + "GetConversationPartnerList", (r, c) =>
                Partners(c, r.AssociationId, r.CommentType).Select(id => new ConversationPartner { ContractorPartnerOId = id }).ToList());

            app.Post<ConversationThreadRequest>(C + "GetConversationThread", (r, c) =>
                Thread(c, r.AssociationId, r.CommentType)
                    .Where(m => !r.ExcludeSystemGeneratedComments || !((bool?)m["IsSystemGenerated"] ?? false))
                    .Select(m => ToComment(c, m)).ToList());

            app.Post<QuestionAndAnswerRequest>(C + "GetQuestionAnswer", (r, c) =>
            {
                JObject question = c.Store.Find("questions", "QuestionId", r.QuestionId) ?? throw new ApiException(404);
                c.Project(Store.Int(question, "ProjectId"));
                QuestionAndAnswer answer = question.ToObject<QuestionAndAnswer>();
                // An unanswered question has an empty answer text, which the thread page leaves out.
                answer.AnswerText ??= string.Empty;
                answer.QuestionUserInfo = c.InfoOf(answer.QuestionUserInfo?.UserOId ?? 0) ?? answer.QuestionUserInfo;
                answer.AnswerUserInfo = c.InfoOf(answer.AnswerUserInfo?.UserOId ?? 0) ?? answer.AnswerUserInfo;
                answer.CommentMobileList = Thread(c, r.QuestionId, CommentType.Question)
                    .Where(m => !r.ExcludeSystemGeneratedComments || !((bool?)m["IsSystemGenerated"] ?? false))
                    .Select(m => ToComment(c, m)).ToList();
                return answer;
            });

            app.Post<ConversationVisibilitySettingsRequest>(C + "GetConversationVisibilitySettings", (r, c) =>
            {
                JObject project = c.Project(r.ProjectId);
                List<JObject> clients = c.ProjectUsers(project, "ClientIds");
                List<JObject> partners = c.ProjectUsers(project, "PartnerIds");
                // The project's setting, else its contractor's; a contractor user may change it.
                ConversationVisibilityType Visibility(List<JObject> users, string setting) =>
                    !users.Any() ? ConversationVisibilityType.NotAvailable
                    : !c.IsContractorUser ? ConversationVisibilityType.ViewOnly
                    : (project[setting] ?? c.Contractor[setting])?.ToObject<ConversationVisibilityType>() ?? ConversationVisibilityType.Off;
                return new ConversationVisibilitySettingsResponse
                {
                    AssignablePartnerList = partners.Select(Caller.AssignableOf).ToList(),
                    ConversationClientList = clients.Select(Caller.AssignableOf).ToList(),
                    ConversationMentionsList = r.ShouldGetMentionsUserList
                        ? c.Users(u => Caller.TypeOf(u) == UserType.Contractor || Caller.TypeOf(u) == UserType.Admin).Concat(clients).Concat(partners)
                            .Where(u => Store.Int(u, "UserOId") != c.UserId).Select(Caller.AssignableOf).ToList()
                        : new List<AssignableUser>(),
                    ClientConversationVisibilityType = Visibility(clients, "ClientConversationVisibilityType"),
                    PartnerConversationVisibilityType = Visibility(partners, "PartnerConversationVisibilityType"),
                    ConversationPartnerList = ThreadPartners(c, project, r.AssociationId < 0 && r.CommentType == CommentType.Message ? r.ProjectId : r.AssociationId, r.CommentType)
                        .Select(id => new ConversationPartner { ContractorPartnerOId = id }).ToList()
                };
            });

            app.Post<SearchRequest>(C + "PerformSearch", (r, c) =>
            {
                c.Project(r.ProjectId);
                string term = r.SearchTerm ?? string.Empty;
                return c.Store.Where("comments", m => Store.Int(m, "ProjectId") == r.ProjectId && c.CanSeeItem(m)
                        && ((string)m["CommentText"] ?? string.Empty).IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderByDescending(m => (DateTime?)m["CommentDateTime"])
                    .Take(r.MaxResultsToReturn > 0 ? r.MaxResultsToReturn : int.MaxValue)
                    .Select(m => new ProjectConversationSearchResult
                    {
                        FirstHighlightedMatch = Excerpt((string)m["CommentText"], term, r.MaxSentenceLength, r.MatchHiglightPreTag, r.MatchHiglightPostTag),
                        ItemId = Store.Int(m, "CommentFK"),
                        ItemName = ItemName(c.Store, Type(m), Store.Int(m, "CommentFK")),
                        ItemType = SearchType(Type(m)),
                        RelatedItemDate = (DateTime?)m["CommentDateTime"] ?? default,
                        RelatedItemId = Store.Int(m, "CommentFK"),
                        RelatedItemName = Caller.NameOf(c.Store.Find("users", "UserOId", Store.Int(m, "UserOId"))),
                        RelatedItemType = SearchItemType.Comment
                    }).ToList();
            });

            app.Post<UpdateCommentRequest>(C + "UpdateComment", (r, c) =>
            {
                c.Project(r.ProjectId);
                if (string.IsNullOrWhiteSpace(r.CommentText) && (r.FileAttachmentList == null || !r.FileAttachmentList.Any()))
                    return new UpdateCommentOperationResult { ValidationError = true, ValidationErrorList = new List<int>() };
                bool toClient = c.IsClient || r.IsVisibleToClient, toPartner = c.IsPartner || r.IsVisibleToPartner;
                if (r.AssociationId < 0 && r.CommentType == CommentType.Message) r.AssociationId = r.ProjectId;
                int commentId = AddComment(c, r.ProjectId, r.AssociationId, r.CommentType, r.CommentText,
                    r.CommentDateTime == default ? DateTime.Now : r.CommentDateTime, toClient, toPartner, r.FileAttachmentList?.Select(f => f.FileName), r.AtMentionedUserList);
                // The partners sent are the thread's as the sender's page shows them: any left out are no longer picked.
                c.Store.Items("threadPartners").OfType<JObject>().Where(p => Store.Int(p, "AssociationId") == r.AssociationId && Type(p) == r.CommentType
                    && !(r.CommentContractorPartnerIdList ?? new int[0]).Contains(Store.Int(p, "ContractorPartnerOId"))).ToList().ForEach(p => p.Remove());
                foreach (int partnerId in r.CommentContractorPartnerIdList ?? new int[0])
                    AddPartner(c, r.AssociationId, r.CommentType, partnerId);
                if (r.ShareAllCommentsWithPartners)
                    Thread(c, r.AssociationId, r.CommentType).ForEach(m => m["IsVisibleToPartner"] = true);
                return new UpdateCommentOperationResult { ItemId = commentId, ValidationErrorList = new List<int>() };
            });

            app.Post<UpdateCommentVisibilityRequest>(C + "UpdateCommentClientVisibility", (r, c) => SetVisibility(c, r, "IsVisibleToClient"));

            app.Post<UpdateCommentVisibilityRequest>(C + "UpdateCommentPartnerVisibility", (r, c) => SetVisibility(c, r, "IsVisibleToPartner"));

            app.Post<UpdateCommentPartnerRequest>(C + "UpdateCommentPartners", (r, c) =>
            {
                c.Project(r.ProjectId);
                if (!c.IsContractorUser) return new UpdateCommentPartnersResult { ValidationError = true, ValidationErrorList = new List<int>() };
                foreach (int partnerId in r.CommentContractorPartnerIdToAddList ?? new List<int>())
                    AddPartner(c, r.AssociationId, r.CommentType, partnerId);
                c.Store.Items("threadPartners").OfType<JObject>().Where(p => Store.Int(p, "AssociationId") == r.AssociationId && Type(p) == r.CommentType
                    && (r.CommentContractorPartnerIdToRemoveList ?? new List<int>()).Contains(Store.Int(p, "ContractorPartnerOId"))).ToList().ForEach(p => p.Remove());
                if (r.ShareAllCommentsWithPartners)
                    Thread(c, r.AssociationId, r.CommentType).ForEach(m => m["IsVisibleToPartner"] = true);
                return new UpdateCommentPartnersResult { ItemId = r.AssociationId, ValidationErrorList = new List<int>() };
            });

            app.Post<MoveMessageRequest>(C + "MoveMessage", (r, c) =>
            {
                c.Project(r.ProjectId);
                if (!c.IsContractorUser) return Replies.Failed();
                JObject comment = c.Store.Find("comments", "CommentOId", r.CommentOrQuestionId) ?? throw new ApiException(404);
                int targetId = r.TargetItemId;
                CommentType targetType = r.TargetItemType switch
                {
                    MoveMessageTargetType.Selection => CommentType.Selection,
                    MoveMessageTargetType.ToDo => CommentType.ToDo,
                    MoveMessageTargetType.Warranty => CommentType.Warranty,
                    MoveMessageTargetType.PublishedTask => CommentType.PublishedTask,
                    MoveMessageTargetType.NewMessage or MoveMessageTargetType.Conversation => CommentType.Message,
                    _ => CommentType.Question
                };
                if (targetType == CommentType.Message) targetId = r.ProjectId;
                if (r.TargetItemType == MoveMessageTargetType.NewQuestion)
                    targetId = Store.Int(c.Store.Save("questions", "QuestionId", new JObject
                    {
                        ["QuestionId"] = 0,
                        ["QuestionText"] = comment["CommentText"],
                        ["QuestionDate"] = comment["CommentDateTime"],
                        ["QuestionUserInfo"] = new JObject { ["UserOId"] = comment["UserOId"] }
                    }, new { r.ProjectId }), "QuestionId");
                comment["CommentFK"] = targetId;
                comment["CommentTypeId"] = (int)targetType;
                comment["CommentMovedOn"] = DateTime.Now;
                comment["CommentMovedTextExists"] = true;
                comment["IsVisibleToClient"] = r.IsVisibleToClient;
                comment["IsVisibleToPartner"] = r.IsVisibleToPartner;
                return Replies.Ok(targetId);
            });

            #endregion
        }

        #region Helpers

        /// <summary>
        /// The comment type of a stored comment.
        /// </summary>
        public static CommentType Type(JObject comment) => comment["CommentTypeId"]?.ToObject<CommentType>() ?? comment["CommentType"]?.ToObject<CommentType>() ?? default;

        /// <summary>
        /// The comments of one item (thread) that the caller may see, oldest first.
        /// </summary>
        public static List<JObject> Thread(Caller c, int associationId, CommentType type)
        {
            return c.Store.Where("comments", m => Store.Int(m, "CommentFK") == associationId && Type(m) == type && c.CanSee(c.Store.Find("projects", "ProjectId", Store.Int(m, "ProjectId"))) && c.CanSeeItem(m))
                .OrderBy(m => (DateTime?)m["CommentDateTime"]).ToList();
        }

        /// <summary>
        /// A stored comment as the DTO, with its author.
        /// </summary>
        public static ConversationComment ToComment(Caller c, JObject comment)
        {
            ConversationComment dto = comment.ToObject<ConversationComment>();
            dto.UserInfoData = c.InfoOf(dto.UserOId);
            dto.FileAttachmentList ??= new List<FileAttachment>();
            dto.MentionList ??= new List<CommentMention>();
            return dto;
        }

        /// <summary>
        /// Stores a new comment by the caller and returns its id.
        /// </summary>
        public static int AddComment(Caller c, int projectId, int associationId, CommentType type, string text, DateTime date, bool toClient, bool toPartner,
            IEnumerable<string> fileNames, List<AssignableUser> mentioned)
        {
            int commentId = c.Store.NextId("comments", "CommentOId");
            JObject comment = JObject.FromObject(new ConversationComment
            {
                CommentOId = commentId,
                CommentFK = associationId,
                CommentTypeId = type,
                CommentText = text ?? string.Empty,
                CommentDateTime = date,
                IsVisibleToClient = toClient,
                IsVisibleToPartner = toPartner,
                UserOId = c.UserId,
                UpdatedForClient = date,
                UpdatedForContractor = date,
                FileAttachmentList = (fileNames ?? new string[0]).Select(name => FilesServiceController.Add(c, new FileAttachment
                {
                    FileAttachmentName = name,
                    ClientUserFileVisibilityType = toClient ? MediaVisibilityType.On : MediaVisibilityType.Off,
                    PartnerUserFileVisibilityType = toPartner ? MediaVisibilityType.On : MediaVisibilityType.Off
                }, projectId, MediaAssociationType.Project, 0)).ToList(),
                MentionList = (mentioned ?? new List<AssignableUser>()).Select((u, i) => new CommentMention
                {
                    CommentId = commentId,
                    CommentMentionId = i + 1,
                    UserDisplayName = u.DisplayName,
                    UserId = u.UserOId
                }).ToList()
            });
            comment["ProjectId"] = projectId;
            c.Store.Items("comments").Add(comment);
            return commentId;
        }

        /// <summary>
        /// The name shown for the item a thread belongs to.
        /// </summary>
        public static string ItemName(Store store, CommentType type, int id)
        {
            JObject item;
            switch (type)
            {
                case CommentType.Message: return "Messages";
                case CommentType.PublishedTask: item = store.Find("scheduleTasks", "TaskOID", id); return (string)item?["TaskName"];
                case CommentType.ToDo:
                case CommentType.Warranty: item = store.Find("todos", "ToDoItemId", id); return (string)item?["Name"];
                case CommentType.Selection: item = store.Find("selections", "SelectionId", id); return (string)item?["Name"];
                case CommentType.Question: item = store.Find("questions", "QuestionId", id); return (string)item?["QuestionText"];
                case CommentType.PurchaseOrder: item = store.Find("purchaseOrders", "PurchaseOrderId", id); return (string)item?["Title"];
                case CommentType.Bidder: item = store.Find("bidders", "BidderId", id); return (string)item?["BidderDisplayName"];
                default: return type.ToString();
            }
        }

        static SearchItemType SearchType(CommentType type) => type switch
        {
            CommentType.Message => SearchItemType.Message,
            CommentType.Question => SearchItemType.Question,
            CommentType.ToDo => SearchItemType.ToDoItem,
            CommentType.Warranty => SearchItemType.WarrantyItem,
            CommentType.PublishedTask => SearchItemType.PublishedTask,
            CommentType.Selection => SearchItemType.SelectionItem,
            CommentType.Bidder => SearchItemType.Bidder,
            CommentType.LogDeliveries => SearchItemType.JobLogDeliveries,
            CommentType.LogEmpwork => SearchItemType.JobLogEmpWork,
            CommentType.LogIncidents => SearchItemType.JobLogIncidents,
            CommentType.LogIssues => SearchItemType.JobLogIssues,
            CommentType.LogTradework => SearchItemType.JobLogTradeWork,
            CommentType.LogUpcoming => SearchItemType.JobLogUpcoming,
            CommentType.LogVisitors => SearchItemType.JobLogVisitors,
            _ => SearchItemType.None
        };

        /// <summary>
        /// The words around the first match, at most maxWords long, with the match wrapped in the
        /// given tags.
        /// </summary>
        static string Excerpt(string text, string term, int maxWords, string preTag, string postTag)
        {
            text ??= string.Empty;
            int at = text.IndexOf(term, StringComparison.OrdinalIgnoreCase);
            if (at < 0 || term.Length == 0) return text;
            string marked = text.Substring(0, at) + preTag + text.Substring(at, term.Length) + postTag + text.Substring(at + term.Length);
            string[] words = marked.Split(' ');
            if (maxWords <= 0 || words.Length <= maxWords) return marked;
            int matchWord = text.Substring(0, at).Split(' ').Length - 1;
            int first = Math.Max(0, Math.Min(matchWord - maxWords / 2, words.Length - maxWords));
            return string.Join(" ", words.Skip(first).Take(maxWords));
        }

        static List<int> Partners(Caller c, int associationId, CommentType type)
        {
            return c.Store.Where("threadPartners", p => Store.Int(p, "AssociationId") == associationId && Type(p) == type)
                .Select(p => Store.Int(p, "ContractorPartnerOId")).Distinct().ToList();
        }

        /// <summary>
        /// The partners who see a thread's partner-visible comments: those picked for it, else, where
        /// the project's partner setting is All, every partner of the project.
        /// </summary>
        public static List<int> ThreadPartners(Caller c, JObject project, int associationId, CommentType type)
        {
            List<int> picked = Partners(c, associationId, type);
            return picked.Any() || (project?["PartnerConversationVisibilityType"] ?? c.Contractor["PartnerConversationVisibilityType"])?.ToObject<ConversationVisibilityType>() != ConversationVisibilityType.All
                ? picked : Store.Ints(project, "PartnerIds");
        }

        static void AddPartner(Caller c, int associationId, CommentType type, int partnerId)
        {
            if (Partners(c, associationId, type).Contains(partnerId)) return;
            c.Store.Items("threadPartners").Add(new JObject { ["AssociationId"] = associationId, ["CommentType"] = (int)type, ["ContractorPartnerOId"] = partnerId });
        }

        static UpdateCommentOperationResult SetVisibility(Caller c, UpdateCommentVisibilityRequest r, string flag)
        {
            c.Project(r.ProjectId);
            JObject comment = c.Store.Find("comments", "CommentOId", r.CommentOId) ?? throw new ApiException(404);
            if (!c.IsContractorUser) return new UpdateCommentOperationResult { ValidationError = true, ValidationErrorList = new List<int>() };
            comment[flag] = r.SetIsVisibleTo;
            return new UpdateCommentOperationResult { ItemId = r.CommentOId, ValidationErrorList = new List<int>() };
        }

        static JObject BidRequest(Caller c, int bidRequestId)
        {
            JObject bidRequest = c.Store.Find("bidRequests", "BidRequestId", bidRequestId) ?? throw new ApiException(404);
            c.Project(Store.Int(bidRequest, "ProjectId"));
            return bidRequest;
        }

        #endregion
    }
}
