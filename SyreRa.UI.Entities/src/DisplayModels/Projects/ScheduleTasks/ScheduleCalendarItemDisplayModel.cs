/*
 * Extends the two-row default item with calendar entry data: a detail name, a Xamarin.Forms
 * colour, start and finish dates and an integer percent complete, all without change notification.
 */
using System;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ScheduleTasks
{
    public class ScheduleCalendarItemDisplayModel : DefaultTwoRowDisplayModel
    {
        public string DetailName { get; set; }

        public Color Color { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        public int PercentComplete { get; set; }
    }
}
