// Stand-in for Shiny.Jobs.IJob (the work of a background job).
using System.Threading;
using System.Threading.Tasks;

namespace Shiny.Jobs
{
    /// <summary>
    /// The work of a background job.
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// Does the work; true when it got new data.
        /// </summary>
        Task<bool> Run(JobInfo jobInfo, CancellationToken cancelToken);
    }
}
