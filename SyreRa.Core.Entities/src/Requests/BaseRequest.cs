/*
 * Carries the contractor id, current-user id and user type that each request deriving from it
 * inherits.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests
{
    public class BaseRequest
    {
        public int ContractorId { get; set; }
        public int CurrentUserId { get; set; }
        public UserType CurrentUserType { get; set; }
    }
}
