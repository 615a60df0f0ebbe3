/*
 * Display details for one user on a project: name, avatar text, numeric id and photo file name.
 */
namespace SyreRa.Core.Entities.Responses.Authentication
{
    public class ProjectUserInfo
    {
        public string DisplayName { get; set; }

        public string AvatarText { get; set; }

        public int UserOId { get; set; }

        public string PhotoName { get; set; }
    }
}
