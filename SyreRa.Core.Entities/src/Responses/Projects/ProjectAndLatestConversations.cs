/*
 * Pairs a project's id, name, status and primary photo with its latest comment: the text, time and
 * type, whether it is an answer, the associated item name, and the author's UserInfo.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectAndLatestConversations
    {
        public string AssociatedItemName { get; set; }

        public System.DateTime CommentDateTime { get; set; }

        public string CommentText { get; set; }

        public CommentType CommentType { get; set; }

        public bool IsAnswer { get; set; }

        public string PrimaryPhotoFilename { get; set; }

        public string PrimaryPhotoUri { get; set; }

        public int ProjectId { get; set; }

        public string ProjectName { get; set; }

        public ProjectStatus Status { get; set; }

        public UserInfo UserInfoData { get; set; }
    }
}
