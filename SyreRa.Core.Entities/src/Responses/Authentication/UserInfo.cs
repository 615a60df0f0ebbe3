/*
 * Describes a user as shown to others: name parts, avatar and photo fields, user type, time-zone
 * settings, date format, currency symbol and instant-alert contact method. It can be built empty
 * or from an AssignableUser, which fills only the display, type and contact-method fields.
 * FullName and PartnerHasDoNotSendComments are computed on each read from the stored properties.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Authentication
{
    public class UserInfo
    {
        public UserInfo()
        {

        }

        /// <summary>
        /// Maps AssigneeOId to UserOId and copies seven other fields. Email, DisplayName,
        /// DateFormat, time-zone, currency and active fields stay at defaults. A null source leaves
        /// everything at defaults.
        /// </summary>
        public UserInfo(AssignableUser assignableUserData)
        {
            if (assignableUserData == null)
                return;
            this.PhotoName = assignableUserData.PhotoName;
            this.FirstName = assignableUserData.FirstName;
            this.LastName = assignableUserData.LastName;
            this.HasProfilePic = assignableUserData.HasProfilePic;
            this.AvatarText = assignableUserData.AvatarText;
            this.UserOId = assignableUserData.AssigneeOId;
            this.CoConUserType = assignableUserData.CoConUserType;
            this.InstantAlertContactMethod = assignableUserData.InstantAlertContactMethod;
        }

        public int UserOId { get; set; }

        public string Email { get; set; }

        public string ContractorUserCurrencySymbol { get; set; }

        public DateFormat DateFormat { get; set; }

        public string DisplayName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public UserType CoConUserType { get; set; }

        /// <summary>
        /// The same user type as <see cref="CoConUserType"/>, under the name some callers use; not
        /// sent or read as JSON.
        /// </summary>
        [JsonIgnore]
        public UserType BelroVikUserType => CoConUserType;

        public string AvatarText { get; set; }

        public int GMTOffset { get; set; }

        public bool HasProfilePic { get; set; }

        public bool IsActive { get; set; }

        public bool ObservesDST { get; set; }

        public string PhotoName { get; set; }

        public string ProfilePhotoFileName { get; set; }

        /// <summary>
        /// String concatenation treats null as empty. FirstName "Ana" with a null LastName gives
        /// "Ana ", and both null give a single space.
        /// </summary>
        public string FullName { get => FirstName + " " + LastName;  }

        public ContactMethod InstantAlertContactMethod { get; set; }

        /// <summary>
        /// True only when the user is a Partner whose instant-alert contact method is None. Every
        /// other combination gives false.
        /// </summary>
        public bool PartnerHasDoNotSendComments { 
            get { 
                return CoConUserType == UserType.Partner && InstantAlertContactMethod == ContactMethod.None; 
            } 
        }
    }
}
