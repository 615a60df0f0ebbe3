// Stand-in for Shiny's job manager: keeps the registered jobs and runs each as the device would: on
// its period while its network requirement holds, when the internet comes back for a job that
// needs it, and when asked.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shiny.Jobs
{
    /// <summary>
    /// Keeps the registered jobs and runs them on their period, on the internet's return and when
    /// asked.
    /// </summary>
    public class JobManager : IJobManager
    {
        private readonly Dictionary<string, JobInfo> _jobs = new Dictionary<string, JobInfo>();
        private readonly Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();
        private readonly HashSet<string> _running = new HashSet<string>();


        /// <summary>
        /// The registered jobs.
        /// </summary>
        public IReadOnlyCollection<JobInfo> Jobs
        {
            get
            {
                lock (_jobs)
                {
                    return new List<JobInfo>(_jobs.Values);
                }
            }
        }

        /// <inheritdoc/>
        public Task Schedule(JobInfo jobInfo)
        {
            // Listened to again on each schedule, so that the app's own listeners, which tell it
            // that it is online, hear of the network first.
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
            lock (_jobs)
            {
                _jobs[jobInfo.Identifier] = jobInfo;
                if (_timers.Remove(jobInfo.Identifier, out Timer timer)) timer.Dispose();
                if (jobInfo.PeriodicTime is TimeSpan period)
                {
                    _timers[jobInfo.Identifier] = new Timer(_ => RunWhenAllowed(jobInfo.Identifier), null, period, jobInfo.Repeat ? period : Timeout.InfiniteTimeSpan);
                }
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task<JobRunResult> Run(string jobIdentifier, CancellationToken cancelToken = default)
        {
            JobInfo jobInfo;
            lock (_jobs)
            {
                if (!_jobs.TryGetValue(jobIdentifier, out jobInfo))
                {
                    throw new ArgumentException("No job is registered as " + jobIdentifier, nameof(jobIdentifier));
                }
            }

            try
            {
                var job = (IJob)Activator.CreateInstance(jobInfo.Type);
                var hasNewData = await job.Run(jobInfo, cancelToken);
                return new JobRunResult(jobInfo, hasNewData, null);
            }
            catch (Exception e)
            {
                return new JobRunResult(jobInfo, false, e);
            }
        }

        /// <inheritdoc/>
        public Task Cancel(string jobIdentifier)
        {
            lock (_jobs)
            {
                _jobs.Remove(jobIdentifier);
                if (_timers.Remove(jobIdentifier, out Timer timer)) timer.Dispose();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the jobs that need the internet when it comes back.
        /// </summary>
        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess != NetworkAccess.Internet) return;
            foreach (JobInfo job in Jobs)
            {
                if (job.RequiredInternetAccess != InternetAccess.None) Task.Run(() => RunWhenAllowed(job.Identifier));
            }
        }

        /// <summary>
        /// Runs the job when its network requirement holds and it is not running already.
        /// </summary>
        private async Task RunWhenAllowed(string jobIdentifier)
        {
            lock (_jobs)
            {
                if (!_jobs.TryGetValue(jobIdentifier, out JobInfo job) || _running.Contains(jobIdentifier)
                    || (job.RequiredInternetAccess != InternetAccess.None && Connectivity.NetworkAccess != NetworkAccess.Internet))
                {
                    return;
                }

                _running.Add(jobIdentifier);
            }

            try
            {
                await Run(jobIdentifier);
            }
            finally
            {
                lock (_jobs)
                {
                    _running.Remove(jobIdentifier);
                }
            }
        }
    }
}
