using SyreRa.Core.Entities.Responses.TimeClock;

using System.Collections.Generic;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Keeps the last selections for the time clock in memory. ResetHelper clears them. The ids
    /// match the LastSelected settings keys.
    /// </summary>
    public interface ITimeClockHelper
    {
        /// <summary>
        /// Represents Clocked in Users / Other Users List with pull up their timezone values in Users List pulled from BE.
        /// Timezone value in the data fetched from Backed will be stored under KendoTimeZoneValue from client side
        /// </summary>
        List<TimeClockUser> AvailableEmployeesWithTimeZone { get; set; }

        /// <summary>
        /// Gets or sets the previously selected activity identifier.
        /// </summary>
        /// <value>The previously selected activity identifier.</value>
        int PreviouslySelectedActivityId { get; set; }

        /// <summary>
        /// Gets or sets the previously selected entry type identifier.
        /// </summary>
        /// <value>The previously selected entry type identifier.</value>
        int PreviouslySelectedEntryTypeId { get; set; }

        /// <summary>
        /// Gets or sets the previously selected project identifier.
        /// </summary>
        /// <value>The previously selected project identifier.</value>
        int PreviouslySelectedProjectId { get; set; }

        /// <summary>
        /// Resets the helper.
        /// </summary>
        void ResetHelper();
    }
}
