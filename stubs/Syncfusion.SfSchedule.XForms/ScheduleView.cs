// Stand-in for Syncfusion.SfSchedule.XForms.ScheduleView (the layout a schedule shows).
namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// The layout a <see cref="SfSchedule"/> shows.
    /// </summary>
    public enum ScheduleView
    {
        /// <summary>
        /// One month, a cell per day.
        /// </summary>
        MonthView
    }
}
