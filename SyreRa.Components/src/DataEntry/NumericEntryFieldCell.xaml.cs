using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row for a number. Typed text that breaks the cell's rules (sign, decimals, range)
    /// is refused and the entry keeps its previous text; accepted text sets
    /// <see cref="TextEntryText"/>, rounded to <see cref="RoundPlacesTo"/> places. Leaving the entry
    /// shows the value in <see cref="DecimalFormat"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericEntryFieldCell : ContentView
    {
        private const string DefaultDecimalFormat = "0.##";

        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(NumericEntryFieldCell), default(string), BindingMode.OneWay);

        /// <summary>
        /// Two-way, so an accepted number flows back to the caller's binding; null while the entry
        /// holds no number.
        /// </summary>
        public static readonly BindableProperty TextEntryTextProperty = BindableProperty.Create(nameof(TextEntryText), typeof(decimal?), typeof(NumericEntryFieldCell), default(decimal?), BindingMode.TwoWay, propertyChanged: OnTextEntryTextChanged);

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(NumericEntryFieldCell), Keyboard.Numeric, BindingMode.OneWay);

        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(NumericEntryFieldCell), int.MaxValue, BindingMode.OneWay);

        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(decimal), typeof(NumericEntryFieldCell), decimal.MaxValue, BindingMode.OneWay);

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue), typeof(decimal), typeof(NumericEntryFieldCell), decimal.MinValue, BindingMode.OneWay);

        private bool _hasInitialFocus;

        public NumericEntryFieldCell()
        {
            // Must run first: it creates TextEntry, which the handlers below use.
            InitializeComponent();

            TextEntry.TextChanged += OnEntryTextChanged;
            TextEntry.Unfocused += (o, e) => TextEntry.Text = FormatValue(TextEntryText, DecimalFormat, CultureInfo.CurrentCulture);

            // If the whole cell is tapped, we want to focus on the text area
            var tapListener = new TapGestureRecognizer();
            tapListener.Tapped += (o, e) => TextEntry.Focus();
            GestureRecognizers.Add(tapListener);
        }

        public bool HasInitialFocus
        {
            get => _hasInitialFocus;
            set
            {
                _hasInitialFocus = value;
                // Setting false leaves focus where it is.
                if (value) TextEntry.Focus();
            }
        }

        public string PromptLabelText
        {
            get => (string)GetValue(PromptLabelTextProperty);
            set => SetValue(PromptLabelTextProperty, value);
        }

        public decimal? TextEntryText
        {
            get => (decimal?)GetValue(TextEntryTextProperty);
            set => SetValue(TextEntryTextProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// Largest number accepted.
        /// </summary>
        public decimal MaxValue
        {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        /// <summary>
        /// Smallest number accepted.
        /// </summary>
        public decimal MinValue
        {
            get => (decimal)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        /// <summary>
        /// Format the value is shown in once the entry is left; defaults to "0.##".
        /// </summary>
        public string DecimalFormat { get; set; } = DefaultDecimalFormat;

        /// <summary>
        /// Whether a leading minus sign is accepted.
        /// </summary>
        public bool AllowsNegativeNumbers { get; set; }

        /// <summary>
        /// Whether a decimal separator is accepted; whole numbers only otherwise.
        /// </summary>
        public bool IsDecimalNumber { get; set; }

        /// <summary>
        /// Decimal places an accepted number is rounded to.
        /// </summary>
        public int RoundPlacesTo { get; set; } = 2;

        /// <summary>
        /// Write-only setters pass the value on to the inner controls, which are not exposed
        /// outside this view.
        /// </summary>
        public string PromptLabelAutomationId { set => PromptLabel.AutomationId = value; }

        public string TextEntryAutomationId { set => TextEntry.AutomationId = value; }

        /// <summary>
        /// Reads typed text as a number under a cell's rules. Blank text, or a lone sign or
        /// separator still being typed, is accepted as no number (null). Text that is not a number,
        /// carries a sign or separator the rules refuse, or falls outside the range is refused.
        /// An accepted number is rounded half away from zero to <paramref name="roundPlacesTo"/>
        /// places.
        /// </summary>
        public static bool TryParseEntry(string text, bool isDecimalNumber, bool allowsNegativeNumbers, decimal minValue, decimal maxValue, int roundPlacesTo, CultureInfo culture, out decimal? value)
        {
            value = null;
            var trimmed = text?.Trim() ?? string.Empty;
            var format = culture.NumberFormat;

            if (trimmed.Length == 0)
                return true;

            // A number still being typed: "-", "." or "-.".
            var unsigned = trimmed.StartsWith(format.NegativeSign) ? trimmed.Substring(format.NegativeSign.Length) : trimmed;
            var signTyped = unsigned.Length != trimmed.Length;
            if (signTyped && !allowsNegativeNumbers)
                return false;
            if (unsigned.Length == 0 || (isDecimalNumber && unsigned == format.NumberDecimalSeparator))
                return true;

            var styles = NumberStyles.None;
            if (allowsNegativeNumbers) styles |= NumberStyles.AllowLeadingSign;
            if (isDecimalNumber) styles |= NumberStyles.AllowDecimalPoint;

            if (!decimal.TryParse(trimmed, styles, culture, out var number))
                return false;

            number = Math.Round(number, Math.Max(roundPlacesTo, 0), MidpointRounding.AwayFromZero);
            if (number < minValue || number > maxValue)
                return false;

            value = number;
            return true;
        }

        /// <summary>
        /// Text shown for a value: empty for null, otherwise the value in the given format
        /// ("0.##" when none is given).
        /// </summary>
        public static string FormatValue(decimal? value, string decimalFormat, CultureInfo culture)
        {
            return value?.ToString(string.IsNullOrEmpty(decimalFormat) ? DefaultDecimalFormat : decimalFormat, culture) ?? string.Empty;
        }

        private bool TryParseEntry(string text, out decimal? value)
        {
            return TryParseEntry(text, IsDecimalNumber, AllowsNegativeNumbers, MinValue, MaxValue, RoundPlacesTo, CultureInfo.CurrentCulture, out value);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // Refused text is put back to what the entry held before the keystroke.
            if (!TryParseEntry(e.NewTextValue, out var value))
            {
                TextEntry.Text = e.OldTextValue;
                return;
            }

            TextEntryText = value;
        }

        private static void OnTextEntryTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (NumericEntryFieldCell)bindable;

            // The entry already shows this number (it was typed there), so the text is left as the
            // user is typing it.
            if (cell.TryParseEntry(cell.TextEntry.Text, out var shown) && shown == (decimal?)newValue)
                return;

            cell.TextEntry.Text = FormatValue((decimal?)newValue, cell.DecimalFormat, CultureInfo.CurrentCulture);
        }
    }
}
