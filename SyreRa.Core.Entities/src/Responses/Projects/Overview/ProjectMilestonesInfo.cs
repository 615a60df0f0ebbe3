/*
 * Carries a project's published tasks for an overview, together with the contractor's date format
 * and two flags for how much progress to show.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects.Overview
{
    public class ProjectMilestonesInfo
    {
        /// <summary>
        /// Starts with both progress flags false, an empty task list and DateFormat.Format1, so a
        /// response missing those fields can still be read without null checks.
        /// </summary>
        public ProjectMilestonesInfo()
        {
            IsProgressSectionVisible = false;
            IsFullProgressVisible = false;
            PublishedTaskInfoList = new List<PublishedTaskInfo>();
            ContractorDateFormat = DateFormat.Format1;
        }
        
        public DateFormat ContractorDateFormat { get; set; }
        public bool IsProgressSectionVisible { get; set; }
        public bool IsFullProgressVisible { get; set; }
        public List<PublishedTaskInfo> PublishedTaskInfoList { get; set; }
    }
}
