using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row for a time of day. The row shows <see cref="DisplayValue"/> in
    /// <see cref="TimeFormat"/>; a tap opens the hidden time picker, and a time picked there is
    /// handed to <see cref="TimeSelectedCommand"/>, which decides whether DisplayValue changes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimePickerFieldCell : ContentView
    {
        private const string DefaultTimeFormat = "h:mm tt";

        public static readonly BindableProperty DisplayValueProperty = BindableProperty.Create(nameof(DisplayValue), typeof(TimeSpan?), typeof(TimePickerFieldCell), null, BindingMode.OneWay, propertyChanged: OnDisplayChanged);

        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(TimePickerFieldCell), null, BindingMode.OneWay);

        /// <summary>
        /// Format the time is shown in, as for a DateTime; defaults to "h:mm tt".
        /// </summary>
        public static readonly BindableProperty TimeFormatProperty = BindableProperty.Create(nameof(TimeFormat), typeof(string), typeof(TimePickerFieldCell), DefaultTimeFormat, BindingMode.OneWay, propertyChanged: OnDisplayChanged);

        /// <summary>
        /// Run with the picked time (a nullable TimeSpan) when CanExecute allows.
        /// </summary>
        public static readonly BindableProperty TimeSelectedCommandProperty = BindableProperty.Create(nameof(TimeSelectedCommand), typeof(ICommand), typeof(TimePickerFieldCell), null, BindingMode.OneWay);

        private bool _isShowingDisplayValue;

        public TimePickerFieldCell()
        {
            // Must run first: it creates the picker and labels the handlers below use.
            InitializeComponent();

            TimeFieldPicker.PropertyChanged += (o, e) =>
            {
                // Only a time the user picks is handed on, not one copied in from DisplayValue.
                if (e.PropertyName != TimePicker.TimeProperty.PropertyName || _isShowingDisplayValue)
                    return;

                TimeSpan? picked = TimeFieldPicker.Time;
                if (TimeSelectedCommand?.CanExecute(picked) ?? false)
                    TimeSelectedCommand.Execute(picked);
            };

            // The picker is hidden, so a tap anywhere on the row opens it.
            var recognizer = new TapGestureRecognizer();
            recognizer.Tapped += (o, e) => TimeFieldPicker.Focus();
            GestureRecognizers.Add(recognizer);
        }

        public TimeSpan? DisplayValue
        {
            get => (TimeSpan?)GetValue(DisplayValueProperty);
            set => SetValue(DisplayValueProperty, value);
        }

        public string PromptLabelText
        {
            get => (string)GetValue(PromptLabelTextProperty);
            set => SetValue(PromptLabelTextProperty, value);
        }

        public string TimeFormat
        {
            get => (string)GetValue(TimeFormatProperty);
            set => SetValue(TimeFormatProperty, value);
        }

        public ICommand TimeSelectedCommand
        {
            get => (ICommand)GetValue(TimeSelectedCommandProperty);
            set => SetValue(TimeSelectedCommandProperty, value);
        }

        /// <summary>
        /// Sets AutomationId of the picker for UI tests.
        /// </summary>
        public string PickerAutomationId { set => TimeFieldPicker.AutomationId = value; }

        /// <summary>
        /// Text shown for a time: empty for null, otherwise the time of day in the given format
        /// ("h:mm tt" when none is given), e.g. 13:05 as "1:05 PM" or, with "HH:mm", "13:05".
        /// </summary>
        public static string FormatTime(TimeSpan? time, string timeFormat, CultureInfo culture)
        {
            if (time == null)
                return string.Empty;

            return DateTime.MinValue.Add(time.Value).ToString(string.IsNullOrEmpty(timeFormat) ? DefaultTimeFormat : timeFormat, culture);
        }

        private static void OnDisplayChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (TimePickerFieldCell)bindable;

            cell.DisplayValueText.Text = FormatTime(cell.DisplayValue, cell.TimeFormat, CultureInfo.CurrentCulture);

            if (cell.DisplayValue == null)
                return;

            // The picker opens on the shown time; copying it in is not a user's pick.
            cell._isShowingDisplayValue = true;
            cell.TimeFieldPicker.Time = cell.DisplayValue.Value;
            cell._isShowingDisplayValue = false;
        }
    }
}
