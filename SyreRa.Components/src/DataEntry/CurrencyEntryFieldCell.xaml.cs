/*
 * Wraps a prompt label and a text entry into one tappable cell for entering a currency amount. The
 * amount, currency symbol, upper limit, keyboard and prompt are exposed as bindable properties so
 * a page can bind them from XAML. The constructor loads the XAML-defined children, after which
 * both a tap anywhere on the cell and HasInitialFocus route focus to the entry.
 */
using SyreRa.Components.Behaviors;
using SyreRa.Components.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrencyEntryFieldCell : ContentView
    {
        /// <summary>
        /// Nullable, so an empty field can be held as null rather than zero; two-way by default, so
        /// edits flow back to the bound source without the binding asking for it.
        /// </summary>
        public static readonly BindableProperty TextEntryTextProperty = BindableProperty.Create(nameof(TextEntryText), typeof(decimal?), typeof(CurrencyEntryFieldCell), default(decimal?), BindingMode.TwoWay);
        public static readonly BindableProperty CurrencySymbolProperty = BindableProperty.Create(nameof(CurrencySymbol), typeof(string), typeof(CurrencyEntryFieldCell), default(string), BindingMode.OneWay);
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(decimal), typeof(CurrencyEntryFieldCell), default(decimal), BindingMode.OneWay);
        /// <summary>
        /// Registered under the name Keyboard to match the CLR property below, and falls back to
        /// Keyboard.Default when unset.
        /// </summary>
        public static readonly BindableProperty KeyboardFlagsProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(CurrencyEntryFieldCell), Keyboard.Default, BindingMode.OneWay);
        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(CurrencyEntryFieldCell), default(string), BindingMode.OneWay);

        private bool _hasInitialFocus;

        public CurrencyEntryFieldCell()
        {
            // Must run first: it creates TextEntry, which the tap handler below refers to.
            InitializeComponent();

            //If the whole cell is tapped, we want to focus on the text area
            var tapListener = new TapGestureRecognizer();
            tapListener.Tapped += (o, e) => TextEntry.Focus();
            GestureRecognizers.Add(tapListener);
        }

        /// <summary>
        /// Plain CLR property, not bindable; setting true asks the entry for focus at that moment,
        /// while setting false only records the flag and does not remove focus.
        /// </summary>
        public bool HasInitialFocus
        {
            get
            {
                return _hasInitialFocus;
            }
            set
            {
                _hasInitialFocus = value;
                if(value)TextEntry.Focus();
            }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardFlagsProperty); }
            set { SetValue(KeyboardFlagsProperty, value); }
        }

        public string PromptLabelText
        {
            get { return (string)GetValue(PromptLabelTextProperty); }
            set { SetValue(PromptLabelTextProperty, value); }
        }

        public decimal? TextEntryText
        {
            get { return (decimal?)GetValue(TextEntryTextProperty); }
            set { SetValue(TextEntryTextProperty, value); }
        }

        public string CurrencySymbol
        {
            get { return (string)GetValue(CurrencySymbolProperty); }
            set { SetValue(CurrencySymbolProperty, value); }
        }

        /// <summary>
        /// Write-only; the ID is set straight onto the label built by InitializeComponent and is
        /// not kept here, likewise for the entry below.
        /// </summary>
        public string PromptLabelAutomationId { set { PromptLabel.AutomationId = value; } }

        public string TextEntryAutomationId
        {
            set { TextEntry.AutomationId = value; }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
    }
}
