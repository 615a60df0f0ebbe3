/*
 * Schedules and cancels a repeating background sync job for the time clock through Shiny's job
 * manager, gated by a persisted feature flag. Scheduling runs when called directly and again
 * whenever an "AppStatusChanged" message with "Online" arrives through Xamarin.Forms messaging,
 * which the constructor subscribes to. Cancel removes the job by the same identifier that Schedule
 * registers.
 */
namespace SyreRa.Core.BackgroundServices.TimeClock
{
    using SyreRa.Core.Entities.Events;
    using SyreRa.Core.Entities.Interfaces.BackgroundServices.TimeClock;
    using SyreRa.Core.Entities.Interfaces.Data;
    using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
    using System;
    using System.Threading;
    using Shiny.Jobs;
    using SyreRa.Core.SyncJobs.TimeClock;
    using NLog;
    using Xamarin.Forms;

    public class TimeClockQueueMessagingService : ITimeClockQueueMessagingService
    {
        private readonly IJobManager _jobManager;
        private readonly ITimeClockRepository _timeClockRepository;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        public TimeClockQueueMessagingService(IPersistedDataWrapper persistedDataWrapper, IJobManager jobManager, ITimeClockRepository timeClockRepository)
        {
            _jobManager = jobManager;
            _timeClockRepository = timeClockRepository;
            _persistedDataWrapper = persistedDataWrapper;
            // From construction on, every "Online" status message reschedules the job, so syncing
            // resumes after connectivity returns without a separate call.
            MessagingCenter.Instance.Subscribe<object, MessageEventArgs>(this, "AppStatusChanged", OnAppStatusChanged);
        }

        public async void Schedule()
        {
            // The flag defaults to false, so the job is never scheduled until the setting has been
            // persisted as true.
            var isOfflineTimeClockFeatureEnabled = _persistedDataWrapper.GetObject<bool>("IsOfflineTimeClockEnabled", false);

            if (!isOfflineTimeClockFeatureEnabled)
                return;

            // Repeats every 15 minutes, needs any internet connection, and requires neither
            // charging nor a non-low battery.
            var job = new JobInfo(typeof(TimeClockSyncJob), "TimeClockSyncJob")
            {
                BatteryNotLow = false,
                DeviceCharging = false,
                RequiredInternetAccess = InternetAccess.Any,
                Repeat = true,
                PeriodicTime = TimeSpan.FromMinutes(15)
            };

            try
            {
                await _jobManager.Schedule(job);

                // On iOS the job is also run once right after scheduling, rather than only waiting
                // for its first period.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await _jobManager.Run("TimeClockSyncJob", CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Nothing awaits this method, so a refused job is logged here; the next time the
                // app is back online it is scheduled again.
                LogManager.GetCurrentClassLogger().Error(ex);
            }
        }

        public void Cancel()
        {
            // This identifier must stay in step with the one given to JobInfo in Schedule.
            _jobManager.Cancel("TimeClockSyncJob");
        }

        private void OnAppStatusChanged(object sender, MessageEventArgs e)
        {
            // Any other status message is ignored; Schedule is not awaited here, and its own catch
            // logs failures.
            if (e.Message == "Online")
            {
                Schedule();
            }
        }
    }
}
