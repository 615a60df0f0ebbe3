/*
 * Enumerates four push notification states; NotDetermined, the first member, is the enum's default
 * value of zero.
 */
namespace SyreRa.UI.Entities.Models
{
    public enum PushNotificationState
    {
        NotDetermined,
        Denied,
        Authorized,
        Provisional,
    }
}
