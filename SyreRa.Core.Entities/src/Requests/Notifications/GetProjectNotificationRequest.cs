/*
 * Looks up the notification setting with the given id for one project.
 */
namespace SyreRa.Core.Entities.Requests.Notifications
{
    public class GetProjectNotificationRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public int NotificationSettingId { get; set; }
    }
}
