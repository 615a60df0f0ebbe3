// Stand-in for Shiny.Jobs.IJobManager (schedules, runs and cancels background jobs).
using System.Threading;
using System.Threading.Tasks;

namespace Shiny.Jobs
{
    /// <summary>
    /// Schedules, runs and cancels background jobs.
    /// </summary>
    public interface IJobManager
    {
        /// <summary>
        /// Registers the job, replacing one of the same name.
        /// </summary>
        Task Schedule(JobInfo jobInfo);

        /// <summary>
        /// Runs the registered job of that name now.
        /// </summary>
        Task<JobRunResult> Run(string jobIdentifier, CancellationToken cancelToken = default);

        /// <summary>
        /// Removes the job of that name.
        /// </summary>
        Task Cancel(string jobIdentifier);
    }
}
