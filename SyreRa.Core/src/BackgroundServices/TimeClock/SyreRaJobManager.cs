/*
 * Exposes start and stop for background work by handing both straight to the time-clock queue
 * messaging service: StartAll schedules its sync job and CancelAll cancels it. It keeps no state
 * of its own.
 */
namespace SyreRa.Core.BackgroundServices.TimeClock
{
    using SyreRa.Core.Entities.Interfaces.BackgroundServices;
    using SyreRa.Core.Entities.Interfaces.BackgroundServices.TimeClock;

    public class SyreRaJobManager : ISyreRaJobManager
    {
        private readonly ITimeClockQueueMessagingService _timeClockQueueMessagingService;

        public SyreRaJobManager(ITimeClockQueueMessagingService timeClockQueueMessagingService)
        {
            _timeClockQueueMessagingService = timeClockQueueMessagingService;
        }

        public void CancelAll()
        {
            _timeClockQueueMessagingService.Cancel();
        }

        public void StartAll()
        {
            _timeClockQueueMessagingService.Schedule();
        }
    }
}
