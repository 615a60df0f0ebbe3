// Stand-in for Syncfusion.SfSchedule.XForms.MonthLabelSettings (how the month view labels its days).
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// How the month view labels its days.
    /// </summary>
    public class MonthLabelSettings : BindableObject
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="DayFormat"/>.
        /// </summary>
        public static readonly BindableProperty DayFormatProperty =
            BindableProperty.Create(nameof(DayFormat), typeof(string), typeof(MonthLabelSettings), "d");

        #endregion

        #region Properties

        /// <summary>
        /// Date format of the day labels.
        /// </summary>
        public string DayFormat
        {
            get => (string)GetValue(DayFormatProperty);
            set => SetValue(DayFormatProperty, value);
        }

        #endregion
    }
}
