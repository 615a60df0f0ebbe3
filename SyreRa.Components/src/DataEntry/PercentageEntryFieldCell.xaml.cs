using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row for a whole percentage from 0 to <see cref="MaxValue"/>, shown with a percent
    /// sign. Typed text outside those rules is refused, as in <see cref="NumericEntryFieldCell"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PercentageEntryFieldCell : ContentView
    {
        /// <summary>
        /// Two-way, so an accepted percentage flows back to the caller's binding; null while the
        /// entry is empty.
        /// </summary>
        public static readonly BindableProperty TextEntryTextProperty = BindableProperty.Create(nameof(TextEntryText), typeof(decimal?), typeof(PercentageEntryFieldCell), default(decimal?), BindingMode.TwoWay, propertyChanged: OnTextEntryTextChanged);
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(decimal), typeof(PercentageEntryFieldCell), 100m, BindingMode.OneWay);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(PercentageEntryFieldCell), Keyboard.Numeric, BindingMode.OneWay);
        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(PercentageEntryFieldCell), default(string), BindingMode.OneWay);

        private bool _hasInitialFocus;

        public PercentageEntryFieldCell()
        {
            // Must run first: it creates TextEntry, which the handlers below use.
            InitializeComponent();

            TextEntry.TextChanged += OnEntryTextChanged;

            //If the whole cell is tapped, we want to focus on the text area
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

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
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

        /// <summary>
        /// Largest percentage accepted; defaults to 100.
        /// </summary>
        public decimal MaxValue
        {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        /// <summary>
        /// Write-only setters pass the value on to the inner controls, which are not exposed
        /// outside this view.
        /// </summary>
        public string PromptLabelAutomationId { set => PromptLabel.AutomationId = value; }

        public string TextEntryAutomationId
        {
            set { TextEntry.AutomationId = value; }
        }

        private bool TryParseEntry(string text, out decimal? value)
        {
            return NumericEntryFieldCell.TryParseEntry(text, false, false, 0m, MaxValue, 0, CultureInfo.CurrentCulture, out value);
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
            var cell = (PercentageEntryFieldCell)bindable;

            // The entry already shows this percentage (it was typed there), so its text is kept.
            if (cell.TryParseEntry(cell.TextEntry.Text, out var shown) && shown == (decimal?)newValue)
                return;

            cell.TextEntry.Text = NumericEntryFieldCell.FormatValue((decimal?)newValue, "0", CultureInfo.CurrentCulture);
        }
    }
}
