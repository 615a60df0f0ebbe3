namespace SyreRa.Core.Entities.Interfaces.Platform
{
    /// <summary>
    /// Interface that represents the code to create a notification system across devices.
    /// </summary>
    public interface INotificationHelper
    {
        /// <summary>
        /// Initializes the notification service for the device.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Sends a notification.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="message">Message.</param>
        void SendNotification(string title, string message);
    }
}
