// Stand-in for Shiny's job manager: keeps the registered jobs and runs one when asked (nothing runs
// on a timer).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Shiny.Jobs
{
    /// <summary>
    /// Keeps the registered jobs and runs one when asked.
    /// </summary>
    public class JobManager : IJobManager
    {
        private readonly Dictionary<string, JobInfo> _jobs = new Dictionary<string, JobInfo>();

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
            lock (_jobs)
            {
                _jobs[jobInfo.Identifier] = jobInfo;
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
            }

            return Task.CompletedTask;
        }
    }
}
