// Stand-in for Syncfusion.SfSchedule.XForms.ScheduleAppointmentMapping (which properties of a data item make an appointment).
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// Names the properties of the schedule's data items that give each appointment's times,
    /// subject and colour.
    /// </summary>
    public class ScheduleAppointmentMapping : BindableObject
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="StartTimeMapping"/>.
        /// </summary>
        public static readonly BindableProperty StartTimeMappingProperty =
            BindableProperty.Create(nameof(StartTimeMapping), typeof(string), typeof(ScheduleAppointmentMapping), "StartTime");

        /// <summary>
        /// Backs <see cref="EndTimeMapping"/>.
        /// </summary>
        public static readonly BindableProperty EndTimeMappingProperty =
            BindableProperty.Create(nameof(EndTimeMapping), typeof(string), typeof(ScheduleAppointmentMapping), "EndTime");

        /// <summary>
        /// Backs <see cref="SubjectMapping"/>.
        /// </summary>
        public static readonly BindableProperty SubjectMappingProperty =
            BindableProperty.Create(nameof(SubjectMapping), typeof(string), typeof(ScheduleAppointmentMapping), "Subject");

        /// <summary>
        /// Backs <see cref="ColorMapping"/>.
        /// </summary>
        public static readonly BindableProperty ColorMappingProperty =
            BindableProperty.Create(nameof(ColorMapping), typeof(string), typeof(ScheduleAppointmentMapping), "Color");

        #endregion

        #region Properties

        /// <summary>
        /// Property holding the start time (a DateTime).
        /// </summary>
        public string StartTimeMapping
        {
            get => (string)GetValue(StartTimeMappingProperty);
            set => SetValue(StartTimeMappingProperty, value);
        }

        /// <summary>
        /// Property holding the end time (a DateTime).
        /// </summary>
        public string EndTimeMapping
        {
            get => (string)GetValue(EndTimeMappingProperty);
            set => SetValue(EndTimeMappingProperty, value);
        }

        /// <summary>
        /// Property holding the subject text.
        /// </summary>
        public string SubjectMapping
        {
            get => (string)GetValue(SubjectMappingProperty);
            set => SetValue(SubjectMappingProperty, value);
        }

        /// <summary>
        /// Property holding the appointment colour.
        /// </summary>
        public string ColorMapping
        {
            get => (string)GetValue(ColorMappingProperty);
            set => SetValue(ColorMappingProperty, value);
        }

        #endregion
    }
}
