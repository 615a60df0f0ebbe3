/*
 * A Xamarin.Forms view shows a prompt label and a date text, backed by a picker that holds a
 * nullable date. Setting the two-way bindable DisplayValue pushes the date into the picker and
 * rewrites the text using the picker's format. DisplayValueFormat sets that picker format. A tap
 * anywhere on the view is forwarded to the picker, which then takes focus.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    using System;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTimePickerFieldCell : ContentView
    {
        /// <summary>
        /// Abbreviated day name, abbreviated month, two-digit day and four-digit year, separated by
        /// commas.
        /// </summary>
        private const string DefaultDateFormat = "ddd, MMM dd, yyyy";

        /// <summary>
        /// The binding mode is two-way, so setting DisplayValue in code also updates a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty DisplayValueProperty = BindableProperty.Create(
            nameof(DisplayValue),
            typeof(DateTime?),
            typeof(DateTimePickerFieldCell),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnDisplayValueChanged);

        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(
            nameof(PromptLabelText),
            typeof(string),
            typeof(DateTimePickerFieldCell),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// The default is null, but the constructor then sets DefaultDateFormat, so the change
        /// handler copies it into the picker.
        /// </summary>
        public static readonly BindableProperty DisplayValueFormatProperty = BindableProperty.Create(
            nameof(DisplayValueFormat),
            typeof(string),
            typeof(DateTimePickerFieldCell),
            null,
            BindingMode.OneWay,
            propertyChanged: OnDisplayValueFormatChanged);

        public static readonly BindableProperty HorizontalAlignmentProperty = BindableProperty.Create(
            nameof(HorizontalAlignment),
            typeof(LayoutOptions),
            typeof(DateTimePickerFieldCell),
            default(LayoutOptions),
            BindingMode.OneWay);

        public DateTimePickerFieldCell()
        {
            try
            {
                // Must run before the SetValue calls, because the format handler writes to
                // DateFieldPicker, which this call creates.
                this.InitializeComponent();
                this.SetValue(HorizontalAlignmentProperty, LayoutOptions.FillAndExpand);
                this.SetValue(DisplayValueFormatProperty, DefaultDateFormat);
                var recognizer = new TapGestureRecognizer();
                recognizer.Tapped += (o, e) =>
                {
                    // The picker is notified of the tap before it gets focus.
                    this.DateFieldPicker.FireParentTapped();
                    this.DateFieldPicker?.Focus();
                };
                this.GestureRecognizers.Add(recognizer);
            }
            catch (Exception ex)
            {
                // Any construction failure is only logged and swallowed, which can leave the view
                // without its children.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the prompt label.
        /// </summary>
        public LineBreakMode PromptLabelLineBreakMode
        {
            set
            {
                PromptLabel.LineBreakMode = value;
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the inner grid.
        /// </summary>
        public Thickness ControlPadding
        {
            set
            {
                ControlGrid.Padding = value;
            }
        }

        public double ControlSpacing
        {
            set
            { 
                ControlGrid.ColumnSpacing = value;
            }
        }

        public DateTime? DisplayValue
        {
            get { return (DateTime?)GetValue(DisplayValueProperty); }
            // The equality check skips SetValue when the new date equals the current one.
            set { if (this.DisplayValue != value) SetValue(DisplayValueProperty, value); }
        }

        /// <summary>
        /// Setter/getter for the <see cref="DisplayValue"/> format.
        /// </summary>
        public string DisplayValueFormat
        {
            get { return (string)GetValue(DisplayValueFormatProperty); }
            set { SetValue(DisplayValueFormatProperty, value); }
        }

        /// <summary>
        /// Used in place of the XAML HorizontalOptions; contents equivalent though.
        /// </summary>
        public LayoutOptions HorizontalAlignment
        {
            get { return (LayoutOptions)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// Sets AutomationId of the picker for UI tests.
        /// </summary>
        public string PickerAutomationId
        {
            set
            {
                this.DateFieldPicker.AutomationId = value;
            }
        }

        /// <summary>
        /// Bindable to the prompt label text.
        /// </summary>
        public string PromptLabelText
        {
            get { return (string)GetValue(PromptLabelTextProperty); }
            set { SetValue(PromptLabelTextProperty, value); }
        }

        private static void OnDisplayValueChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (DateTimePickerFieldCell)bindable;

            // Null only clears the text and returns, leaving the picker's NullableDate at its
            // previous date.
            if (newvalue == null)
            {
                view.DisplayValueText.Text = string.Empty;
                return;
            }
            else
            {
                var oldDate = (DateTime?)oldvalue;
                var newDate = (DateTime?)newvalue;

                // An unchanged date needs no refresh of the picker or the text.
                if (oldDate == newDate)
                    return;

                view.DateFieldPicker.NullableDate = (DateTime?)newvalue;

                // The text is read back from the picker, so it shows what the picker holds: its
                // placeholder if it reports null, otherwise its Date formatted with
                // OriginalFormat, which was last set through DisplayValueFormat.
                view.DisplayValueText.Text = view.DateFieldPicker.NullableDate == null ?
                    view.DateFieldPicker.PlaceHolder :
                    view.DateFieldPicker.Date.ToString(view.DateFieldPicker.OriginalFormat);
            }
        }

        private static void OnDisplayValueFormatChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // A null format is ignored, so the picker keeps its previous format.
            if (newvalue == null) return;
            if (string.Equals((string)oldvalue, (string)newvalue)) return;

            var view = (DateTimePickerFieldCell)bindable;

            // Only the picker's format changes here; the text is reformatted on the next
            // DisplayValue change.
            view.DateFieldPicker.OriginalFormat = (string)newvalue;
        }
    }
}
