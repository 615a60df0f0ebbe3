// Stand-in for Shiny.Jobs.JobInfo (a job's type, name and run conditions).
using System;

namespace Shiny.Jobs
{
    /// <summary>
    /// Describes a job: which class runs it, its name, and when it may run.
    /// </summary>
    public class JobInfo
    {
        /// <summary>
        /// Creates the description of a job run by the given IJob class.
        /// </summary>
        public JobInfo(Type jobType, string identifier = null)
        {
            Type = jobType;
            Identifier = identifier ?? jobType.FullName;
        }

        /// <summary>The IJob class that runs the job.</summary>
        public Type Type { get; }

        /// <summary>The job's name.</summary>
        public string Identifier { get; }

        /// <summary>Run only while the battery is not low.</summary>
        public bool BatteryNotLow { get; set; }

        /// <summary>Run only while the device charges.</summary>
        public bool DeviceCharging { get; set; }

        /// <summary>The network the job needs.</summary>
        public InternetAccess RequiredInternetAccess { get; set; }

        /// <summary>Run again after each run.</summary>
        public bool Repeat { get; set; }

        /// <summary>Time between runs.</summary>
        public TimeSpan? PeriodicTime { get; set; }
    }
}
