// Stand-in for the back-end server: the signed-in user a request is made for, with the rules
// that decide which projects and items that user may see.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.Api
{
    /// <summary>
    /// The calling user (from the request's token) and the store. User is null for the few calls
    /// that need no sign-in.
    /// </summary>
    public class Caller
    {
        /// <summary>
        /// Builds the caller of one request.
        /// </summary>
        public Caller(Store store, JObject user, string token, HttpContext context)
        {
            Store = store;
            User = user;
            Token = token;
            Context = context;
        }

        #region Properties

        /// <summary>The store the request reads and changes.</summary>
        public Store Store { get; }

        /// <summary>The signed-in user's record, or null.</summary>
        public JObject User { get; }

        /// <summary>The token the request carried.</summary>
        public string Token { get; set; }

        /// <summary>The HTTP request.</summary>
        public HttpContext Context { get; }

        /// <summary>The signed-in user's id.</summary>
        public int UserId => Store.Int(User, "UserOId");

        /// <summary>The contractor the user belongs to.</summary>
        public int ContractorId => Store.Int(User, "ContractorId");

        /// <summary>The user's type.</summary>
        public UserType Type => TypeOf(User);

        /// <summary>Contractor staff (contractor users and admins).</summary>
        public bool IsContractorUser => Type == UserType.Contractor || Type == UserType.Admin;

        /// <summary>Trade partners.</summary>
        public bool IsPartner => Type == UserType.Partner;

        /// <summary>Every other type is a client of the projects it is listed on.</summary>
        public bool IsClient => !IsContractorUser && !IsPartner;

        /// <summary>
        /// Whether an item of the contractor's project menu shows to the caller: staff see every
        /// item, clients and partners those not hidden from them.
        /// </summary>
        public bool SeesMenuItem(JObject menuItem) => IsContractorUser || (bool?)menuItem[IsPartner ? "PartnerVisible" : "ClientVisible"] != false;

        /// <summary>The contractor's record.</summary>
        public JObject Contractor => Store.Find("contractors", "ContractorId", ContractorId) ?? new JObject();

        /// <summary>The user's permissions; clients and partners get none.</summary>
        public UserPermissions Permissions => (User?["Permissions"] as JObject)?.ToObject<UserPermissions>() ?? new UserPermissions();

        /// <summary>The user's name as shown to others.</summary>
        public string DisplayName => NameOf(User);

        #endregion

        #region Projects

        /// <summary>
        /// The projects the user may see: all of the contractor's for its staff, and those that list
        /// the user in ClientIds or PartnerIds for clients and partners.
        /// </summary>
        public List<JObject> Projects()
        {
            return Store.Where("projects", CanSee);
        }

        /// <summary>
        /// Whether the user may see the project.
        /// </summary>
        public bool CanSee(JObject project)
        {
            if (project == null || Store.Int(project, "ContractorId") != ContractorId) return false;
            if (IsContractorUser) return true;
            return Store.Ints(project, IsPartner ? "PartnerIds" : "ClientIds").Contains(UserId);
        }

        /// <summary>
        /// A project the user may see; 404 otherwise.
        /// </summary>
        public JObject Project(int projectId)
        {
            JObject project = Store.Find("projects", "ProjectId", projectId);
            if (!CanSee(project)) throw new ApiException(404);
            return project;
        }

        /// <summary>
        /// Whether an item of the project with these visibility flags can be seen by the user: staff
        /// see all, clients and partners what is visible to them or what they wrote; a bidder's
        /// thread only that bidder; a comment visible to partners only the partners of its thread.
        /// </summary>
        public bool CanSeeItem(JObject item)
        {
            if (IsContractorUser || Store.Int(item, "UserOId") == UserId) return true;
            CommentType type = Controllers.CoConMobileAppController.Type(item);
            if (type == CommentType.Bidder)
                return Store.Int(Store.Find("bidders", "BidderId", Store.Int(item, "CommentFK")), "UserOId") == UserId;
            if (!((bool?)item[IsPartner ? "IsVisibleToPartner" : "IsVisibleToClient"] ?? false)) return false;
            return !IsPartner || item["CommentFK"] == null || Controllers.CoConMobileAppController.ThreadPartners(this,
                Store.Find("projects", "ProjectId", Store.Int(item, "ProjectId")), Store.Int(item, "CommentFK"), type).Contains(UserId);
        }

        #endregion

        #region Users

        /// <summary>
        /// The users of the caller's contractor that match the predicate.
        /// </summary>
        public List<JObject> Users(Func<JObject, bool> predicate)
        {
            return Store.Where("users", u => Store.Int(u, "ContractorId") == ContractorId && predicate(u));
        }

        /// <summary>
        /// The users listed in a project's id list ("ClientIds" or "PartnerIds").
        /// </summary>
        public List<JObject> ProjectUsers(JObject project, string listName)
        {
            List<int> ids = Store.Ints(project, listName);
            return Store.Where("users", u => ids.Contains(Store.Int(u, "UserOId")));
        }

        /// <summary>
        /// The type of a user record.
        /// </summary>
        public static UserType TypeOf(JObject user)
        {
            return user?["CoConUserType"]?.ToObject<UserType>() ?? UserType.None;
        }

        /// <summary>
        /// The display name of a user record: DisplayName, else first and last name.
        /// </summary>
        public static string NameOf(JObject user)
        {
            string name = (string)user?["DisplayName"];
            return string.IsNullOrEmpty(name) ? $"{user?["FirstName"]} {user?["LastName"]}".Trim() : name;
        }

        /// <summary>
        /// A user record as the UserInfo DTO.
        /// </summary>
        public static UserInfo InfoOf(JObject user)
        {
            if (user == null) return null;
            UserInfo info = user.ToObject<UserInfo>();
            info.DisplayName = NameOf(user);
            return info;
        }

        /// <summary>
        /// A user record as the AssignableUser DTO.
        /// </summary>
        public static AssignableUser AssignableOf(JObject user)
        {
            AssignableUser assignable = user.ToObject<AssignableUser>();
            assignable.AssigneeOId = Store.Int(user, "UserOId");
            assignable.DisplayName = NameOf(user);
            assignable.IsActive = (bool?)user["IsActive"] ?? true;
            return assignable;
        }

        /// <summary>
        /// The user with the given id as UserInfo, or null.
        /// </summary>
        public UserInfo InfoOf(int userId) => InfoOf(Store.Find("users", "UserOId", userId));

        #endregion
    }
}
