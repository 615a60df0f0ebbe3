// Stand-in for Syncfusion.SfSchedule.XForms.AppointmentDisplayMode (how month cells show appointments).
namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// How the cells of the month view show their appointments.
    /// </summary>
    public enum AppointmentDisplayMode
    {
        /// <summary>
        /// Each appointment is shown with its subject.
        /// </summary>
        Appointment,

        /// <summary>
        /// A cell with appointments shows only a mark.
        /// </summary>
        Indicator
    }
}
