/*
 * True only when the user's current type is Client or Partner; a null user throws because
 * CurrentUserType is read directly.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Extensions
{
    public static class UserDataExtensions
    {
        public static bool IsClientOrPartner(this UserData user) =>
            user.CurrentUserType == UserType.Client || user.CurrentUserType == UserType.Partner;
    }
}
