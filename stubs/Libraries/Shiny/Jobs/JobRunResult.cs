// Stand-in for Shiny.Jobs.JobRunResult (how a job run ended).
using System;

namespace Shiny.Jobs
{
    /// <summary>
    /// How a job run ended.
    /// </summary>
    public class JobRunResult
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        public JobRunResult(JobInfo job, bool hasNewData, Exception exception)
        {
            Job = job;
            HasNewData = hasNewData;
            Exception = exception;
        }

        /// <summary>The job that ran.</summary>
        public JobInfo Job { get; }

        /// <summary>Whether the job got new data.</summary>
        public bool HasNewData { get; }

        /// <summary>What the job threw, if anything.</summary>
        public Exception Exception { get; }
    }
}
