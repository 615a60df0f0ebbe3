namespace SyreRa.Core.Entities.Interfaces.BackgroundServices.TimeClock
{
    /// <summary>
    /// Interface to represent a background job that will schedule and cancel queue messages in an OS level service.
    /// One queue message will be created for one Time Clock entry.
    /// </summary>
    public interface ITimeClockQueueMessagingService
    {
        /// <summary>
        /// Method to trigger the background true local sync method. Needs to run in a background service.
        /// </summary>
        void Schedule();

        /// <summary>
        /// Method to cancel the background true local sync method. Needs to run in a background service to match Schedule method.
        /// </summary>
        void Cancel();
    }
}
