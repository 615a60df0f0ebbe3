using SyreRa.Core.Entities.Responses.Authentication;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility
{
    /// <summary>
    /// Represents data transfer object used when navigating to SelectPartnerPage.
    /// </summary>
    public class SelectPartnerPageDataTransfer
    {
        /// <summary>
        /// To track if user is navigating from CommentVisibilityPage, required for setting the toolbar's title.
        /// </summary>
        public bool IsFromCommentVisibilityPage { get; set; }

        /// <summary>
        /// The list of partners selected by the user.
        /// </summary>
        public List<UserInfo> SelectedPartners { get; set; }

        /// <summary>
        /// The full list of partners associated with the project.
        /// </summary>
        public List<UserInfo> AllPartners { get; set; }
    }
}
