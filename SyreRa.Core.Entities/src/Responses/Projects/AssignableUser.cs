/*
 * Describes a user who can be assigned to project work: ids, names, email, avatar and photo
 * details, GMT offset with a daylight-saving flag, active and confirmed state, and the channel for
 * instant alerts.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class AssignableUser
    {
        public int AssigneeOId { get; set; }

        public string AvatarText { get; set; }

        public UserType CoConUserType { get; set; }

        /// <summary>
        /// The same user type as <see cref="CoConUserType"/>, under the name some callers use; not
        /// sent or read as JSON.
        /// </summary>
        [JsonIgnore]
        public UserType BelroVikUserType => CoConUserType;

        public string DisplayName { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public int GMTOffset { get; set; }

        public bool HasProfilePic { get; set; }

        public bool IsActive { get; set; }

        public bool IsConfirmed { get; set; }

        public string LastName { get; set; }

        public bool ObservesDST { get; set; }

        public string PhotoName { get; set; }

        public string ProfilePhotoFileName { get; set; }

        public int UserOId { get; set; }

        /// <summary>
        /// Starts as ContactMethod.None, so a payload without this field yields None.
        /// </summary>
        public ContactMethod InstantAlertContactMethod { get; set; } = ContactMethod.None;
    }
}
