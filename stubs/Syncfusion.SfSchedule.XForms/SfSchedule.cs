// Stand-in for Syncfusion.SfSchedule.XForms.SfSchedule (a calendar showing the appointments of its data source).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// A calendar that holds the items of its data source as appointments, read through its
    /// mapping, and runs its cell-tapped command with the appointments of a tapped day.
    /// </summary>
    public class SfSchedule : View
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="DataSource"/>.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfSchedule));

        /// <summary>
        /// Backs <see cref="AppointmentMapping"/>.
        /// </summary>
        public static readonly BindableProperty AppointmentMappingProperty =
            BindableProperty.Create(nameof(AppointmentMapping), typeof(ScheduleAppointmentMapping), typeof(SfSchedule),
                defaultValueCreator: bindable => new ScheduleAppointmentMapping(), propertyChanged: OnSettingsChanged);

        /// <summary>
        /// Backs <see cref="MonthViewSettings"/>.
        /// </summary>
        public static readonly BindableProperty MonthViewSettingsProperty =
            BindableProperty.Create(nameof(MonthViewSettings), typeof(MonthViewSettings), typeof(SfSchedule),
                defaultValueCreator: bindable => new MonthViewSettings(), propertyChanged: OnSettingsChanged);

        /// <summary>
        /// Backs <see cref="ScheduleView"/>.
        /// </summary>
        public static readonly BindableProperty ScheduleViewProperty =
            BindableProperty.Create(nameof(ScheduleView), typeof(ScheduleView), typeof(SfSchedule), ScheduleView.MonthView);

        /// <summary>
        /// Backs <see cref="MoveToDate"/>.
        /// </summary>
        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfSchedule), DateTime.Today);

        /// <summary>
        /// Backs <see cref="ShowAppointmentsInline"/>.
        /// </summary>
        public static readonly BindableProperty ShowAppointmentsInlineProperty =
            BindableProperty.Create(nameof(ShowAppointmentsInline), typeof(bool), typeof(SfSchedule), false);

        /// <summary>
        /// Backs <see cref="CellTappedCommand"/>.
        /// </summary>
        public static readonly BindableProperty CellTappedCommandProperty =
            BindableProperty.Create(nameof(CellTappedCommand), typeof(ICommand), typeof(SfSchedule));

        #endregion

        #region Properties

        /// <summary>
        /// Items shown as appointments.
        /// </summary>
        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// Which properties of the items give the appointment times, subject and colour.
        /// </summary>
        public ScheduleAppointmentMapping AppointmentMapping
        {
            get => (ScheduleAppointmentMapping)GetValue(AppointmentMappingProperty);
            set => SetValue(AppointmentMappingProperty, value);
        }

        /// <summary>
        /// How the month view shows.
        /// </summary>
        public MonthViewSettings MonthViewSettings
        {
            get => (MonthViewSettings)GetValue(MonthViewSettingsProperty);
            set => SetValue(MonthViewSettingsProperty, value);
        }

        /// <summary>
        /// The layout shown.
        /// </summary>
        public ScheduleView ScheduleView
        {
            get => (ScheduleView)GetValue(ScheduleViewProperty);
            set => SetValue(ScheduleViewProperty, value);
        }

        /// <summary>
        /// The date brought into view.
        /// </summary>
        public DateTime MoveToDate
        {
            get => (DateTime)GetValue(MoveToDateProperty);
            set => SetValue(MoveToDateProperty, value);
        }

        /// <summary>
        /// True to list a tapped day's appointments inside the month.
        /// </summary>
        public bool ShowAppointmentsInline
        {
            get => (bool)GetValue(ShowAppointmentsInlineProperty);
            set => SetValue(ShowAppointmentsInlineProperty, value);
        }

        /// <summary>
        /// Run with a <see cref="CellTappedEventArgs"/> when a day cell is tapped.
        /// </summary>
        public ICommand CellTappedCommand
        {
            get => (ICommand)GetValue(CellTappedCommandProperty);
            set => SetValue(CellTappedCommandProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Taps the cell of the given day: collects the items whose mapped start and end days
        /// include it, and runs <see cref="CellTappedCommand"/> with them.
        /// </summary>
        public void TapCell(DateTime date)
        {
            var mapping = AppointmentMapping ?? new ScheduleAppointmentMapping();
            var appointments = (DataSource ?? new object[0]).Cast<object>()
                .Where(item => ReadDate(item, mapping.StartTimeMapping)?.Date <= date.Date
                               && ReadDate(item, mapping.EndTimeMapping)?.Date >= date.Date)
                .ToList();
            var args = new CellTappedEventArgs(date, appointments);
            if (CellTappedCommand != null && CellTappedCommand.CanExecute(args))
            {
                CellTappedCommand.Execute(args);
            }
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext();
        }

        private static DateTime? ReadDate(object item, string propertyName)
        {
            return item?.GetType().GetProperty(propertyName ?? string.Empty)?.GetValue(item) as DateTime?;
        }

        private static void OnSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfSchedule)bindable).PassBindingContext();
        }

        /// <summary>
        /// The settings objects are not children of the view, so they are handed its binding
        /// context for their bindings.
        /// </summary>
        private void PassBindingContext()
        {
            if (AppointmentMapping != null)
            {
                SetInheritedBindingContext(AppointmentMapping, BindingContext);
            }

            if (MonthViewSettings != null)
            {
                SetInheritedBindingContext(MonthViewSettings, BindingContext);
            }
        }

        #endregion
    }
}
