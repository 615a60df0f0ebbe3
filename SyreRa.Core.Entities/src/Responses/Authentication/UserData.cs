/*
 * Holds a signed-in user's identity and token together with when the token was last refreshed. One
 * constructor copies another UserData. The other merges a stored UserData with a fresh
 * UpdateUserLastLoginDateTimeResponse: it keeps ContractorId, UserIsValid and
 * DoesUserHaveMultipleAccounts from the stored data, and takes the user type, user id and token
 * from the response. Neither constructor sets LastRefreshTime, so IsValidationTokeExpired depends
 * on callers assigning it.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Authorization;
using Newtonsoft.Json;
using System;

namespace SyreRa.Core.Entities.Responses.Authentication
{
    public class UserData
    {
        /// <summary>
        /// Copies every property except LastRefreshTime. If IsNull reports the source as null, it
        /// returns early and leaves all defaults.
        /// </summary>
        public UserData(UserData user)
        {
            if (user.IsNull())
                return;
            this.ContractorId = user.ContractorId;
            this.CurrentUserType = user.CurrentUserType;
            this.UserId = user.UserId;
            this.UserIsValid = user.UserIsValid;
            this.ValidationToken = user.ValidationToken;
            this.DoesUserHaveMultipleAccounts = user.DoesUserHaveMultipleAccounts;
        }

        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing. If either argument is
        /// null-like per IsNull, nothing is copied.
        /// </summary>
        [JsonConstructor]
        public UserData(UserData userData, UpdateUserLastLoginDateTimeResponse ur)
        {
            if (userData.IsNull() || ur.IsNull())
                return;

            this.ContractorId = userData.ContractorId;
            this.CurrentUserType = ur.CurrentUserType;
            this.UserId = ur.UserId;
            this.UserIsValid = userData.UserIsValid;
            this.ValidationToken = ur.ValidationToken;
            this.DoesUserHaveMultipleAccounts = userData.DoesUserHaveMultipleAccounts;
        }

        /// <summary>
        /// TimeSpan.Days counts whole days only. After 15 days and 23 hours, Days is 15 and the
        /// token is not expired; it is expired from 16 whole days. An unset LastRefreshTime is
        /// DateTime.MinValue, which gives a huge Days value and so returns true.
        /// </summary>
        public bool IsValidationTokeExpired()
        {
            return DateTime.UtcNow.Subtract(LastRefreshTime).Days > 15;
        }

        public int ContractorId { get; set; }

        public UserType CurrentUserType { get; set; }

        public int UserId { get; set; }

        public bool UserIsValid { get; set; }

        public string ValidationToken { get; set; }

        /// <summary>
        /// Compared against DateTime.UtcNow, so it should hold a UTC time.
        /// </summary>
        public DateTime LastRefreshTime { get; set; }

        public bool DoesUserHaveMultipleAccounts { get; set; }
    }
}
