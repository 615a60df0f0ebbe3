/*
 * Summary of a published schedule task. Ids start at -1 and dates at
 * GlobalAppConstants.MinDateValue, so an unfilled object carries those values rather than 0 or a
 * default DateTime.
 */
using SyreRa.Core.Entities.Constants;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class PublishedScheduleTaskBasicInfo
    {
        public string Name { get; set; } 

        public int PublishedTaskId { get; set; } = -1;

        public int SequenceNumber { get; set; } = -1;

        public System.DateTime StartDate { get; set; } = GlobalAppConstants.MinDateValue;

        public string ItemText { get; set; }

        public System.DateTime PublishedDate { get; set; } = GlobalAppConstants.MinDateValue;
    }
}
