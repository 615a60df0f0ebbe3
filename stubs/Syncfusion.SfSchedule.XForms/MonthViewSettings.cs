// Stand-in for Syncfusion.SfSchedule.XForms.MonthViewSettings (how the month view and its agenda show).
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// How the month view shows its days and appointments, and the agenda under it.
    /// </summary>
    public class MonthViewSettings : BindableObject
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="ShowAgendaView"/>.
        /// </summary>
        public static readonly BindableProperty ShowAgendaViewProperty =
            BindableProperty.Create(nameof(ShowAgendaView), typeof(bool), typeof(MonthViewSettings), false);

        /// <summary>
        /// Backs <see cref="TodayBackground"/>.
        /// </summary>
        public static readonly BindableProperty TodayBackgroundProperty =
            BindableProperty.Create(nameof(TodayBackground), typeof(Color), typeof(MonthViewSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="AppointmentDisplayMode"/>.
        /// </summary>
        public static readonly BindableProperty AppointmentDisplayModeProperty =
            BindableProperty.Create(nameof(AppointmentDisplayMode), typeof(AppointmentDisplayMode), typeof(MonthViewSettings), AppointmentDisplayMode.Appointment);

        /// <summary>
        /// Backs <see cref="AgendaItemTemplate"/>.
        /// </summary>
        public static readonly BindableProperty AgendaItemTemplateProperty =
            BindableProperty.Create(nameof(AgendaItemTemplate), typeof(DataTemplate), typeof(MonthViewSettings));

        /// <summary>
        /// Backs <see cref="MonthLabelSettings"/>.
        /// </summary>
        public static readonly BindableProperty MonthLabelSettingsProperty =
            BindableProperty.Create(nameof(MonthLabelSettings), typeof(MonthLabelSettings), typeof(MonthViewSettings),
                defaultValueCreator: bindable => new MonthLabelSettings());

        /// <summary>
        /// Backs <see cref="AgendaViewStyle"/>.
        /// </summary>
        public static readonly BindableProperty AgendaViewStyleProperty =
            BindableProperty.Create(nameof(AgendaViewStyle), typeof(AgendaViewStyle), typeof(MonthViewSettings),
                defaultValueCreator: bindable => new AgendaViewStyle());

        #endregion

        #region Properties

        /// <summary>
        /// True to show the agenda of the selected day under the month.
        /// </summary>
        public bool ShowAgendaView
        {
            get => (bool)GetValue(ShowAgendaViewProperty);
            set => SetValue(ShowAgendaViewProperty, value);
        }

        /// <summary>
        /// Background of today's cell.
        /// </summary>
        public Color TodayBackground
        {
            get => (Color)GetValue(TodayBackgroundProperty);
            set => SetValue(TodayBackgroundProperty, value);
        }

        /// <summary>
        /// How the cells show their appointments.
        /// </summary>
        public AppointmentDisplayMode AppointmentDisplayMode
        {
            get => (AppointmentDisplayMode)GetValue(AppointmentDisplayModeProperty);
            set => SetValue(AppointmentDisplayModeProperty, value);
        }

        /// <summary>
        /// Template of each agenda row; its binding context is the data item.
        /// </summary>
        public DataTemplate AgendaItemTemplate
        {
            get => (DataTemplate)GetValue(AgendaItemTemplateProperty);
            set => SetValue(AgendaItemTemplateProperty, value);
        }

        /// <summary>
        /// How the days are labelled.
        /// </summary>
        public MonthLabelSettings MonthLabelSettings
        {
            get => (MonthLabelSettings)GetValue(MonthLabelSettingsProperty);
            set => SetValue(MonthLabelSettingsProperty, value);
        }

        /// <summary>
        /// How the agenda is drawn.
        /// </summary>
        public AgendaViewStyle AgendaViewStyle
        {
            get => (AgendaViewStyle)GetValue(AgendaViewStyleProperty);
            set => SetValue(AgendaViewStyleProperty, value);
        }

        #endregion
    }
}
