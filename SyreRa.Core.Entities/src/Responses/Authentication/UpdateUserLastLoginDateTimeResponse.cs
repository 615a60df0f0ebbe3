/*
 * Result of recording a user's login time: current user type, ids, maintenance flag, token, and a
 * validation flag with numeric error codes.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Authentication
{
    public class UpdateUserLastLoginDateTimeResponse
    {
        public UserType CurrentUserType { get; set; }
        public bool IsClosedForMaintenance { get; set; }
        public int ItemId { get; set; }

        public int UserId { get; set; }
        public bool ValidationError { get; set; }
        /// <summary>
        /// Numeric error codes, read alongside ValidationError.
        /// </summary>
        public int[] ValidationErrorList { get; set; }

        public string ValidationToken { get; set; }
    }
}
