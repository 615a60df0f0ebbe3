/*
 * Background job that drains the time-clock queue through the repository. When remote data
 * arrived, it broadcasts a message so listeners can refresh.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Initializers;
using Shiny.Jobs;
using Xamarin.Forms;

namespace SyreRa.Core.SyncJobs.TimeClock
{
    public class TimeClockSyncJob : IJob
    {
        private readonly ITimeClockRepository _timeClockRepository;

        public TimeClockSyncJob()
        {
            // Resolved from the static container at construction, so the container must already be
            // built when the job is created.
            _timeClockRepository = CoreInitializer.Container.Resolve<ITimeClockRepository>();
        }

        public async Task<bool> Run(JobInfo jobInfo, CancellationToken cancelToken)
        {
            var receivedRemoteData = await _timeClockRepository.ProcessQueueMessages();
            if (receivedRemoteData)
                MessagingCenter.Instance.Send<object>(this, "TimeClockQueueMessageServiceFinishedProcessing");

            return receivedRemoteData;
        }
    }
}
