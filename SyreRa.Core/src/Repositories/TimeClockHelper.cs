/*
 * Holds time-clock values kept between uses: the employee list and the last selected activity,
 * entry type and project IDs. ResetHelper, which the constructor also runs, restores an empty list
 * and puts -9999999 into all three IDs.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.TimeClock;
using System.Collections.Generic;

namespace SyreRa.Core.Repositories
{
    public class TimeClockHelper : ITimeClockHelper
    {
        public TimeClockHelper()
        {
            ResetHelper();
        }

        
        public List<TimeClockUser> AvailableEmployeesWithTimeZone { get; set; }

        public int PreviouslySelectedActivityId { get; set; }
        public int PreviouslySelectedEntryTypeId { get; set; }
        public int PreviouslySelectedProjectId { get; set; }

        public void ResetHelper()
        {
            // Assigns a new list, so a caller still holding the old list keeps its old contents.
            AvailableEmployeesWithTimeZone = new List<TimeClockUser>();          
            PreviouslySelectedEntryTypeId = PreviouslySelectedProjectId = PreviouslySelectedActivityId = -9999999;
        }
    }
}
