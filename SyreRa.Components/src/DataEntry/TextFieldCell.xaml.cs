using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row: a prompt on the left and a text entry on the right. While editing is not
    /// allowed the entry is read-only and a tap on the row runs <see cref="CustomTapCommand"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextFieldCell : ContentView
    {
        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(TextFieldCell), default(string), BindingMode.OneWay);

        /// <summary>
        /// Two-way, so text typed into the entry flows back to the caller's binding.
        /// </summary>
        public static readonly BindableProperty TextEntryTextProperty = BindableProperty.Create(nameof(TextEntryText), typeof(string), typeof(TextFieldCell), default(string), BindingMode.TwoWay);

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(TextFieldCell), Keyboard.Default, BindingMode.OneWay);

        /// <summary>
        /// Most characters the entry takes; the default sets no limit.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(TextFieldCell), int.MaxValue, BindingMode.OneWay);

        /// <summary>
        /// Defaults to true; false makes the entry read-only.
        /// </summary>
        public static readonly BindableProperty IsEditingAllowedProperty = BindableProperty.Create(nameof(IsEditingAllowed), typeof(bool), typeof(TextFieldCell), true, BindingMode.OneWay, propertyChanged: OnIsEditingAllowedChanged);

        /// <summary>
        /// Run when the row is tapped while editing is not allowed.
        /// </summary>
        public static readonly BindableProperty CustomTapCommandProperty = BindableProperty.Create(nameof(CustomTapCommand), typeof(ICommand), typeof(TextFieldCell), default(ICommand), BindingMode.OneWay);

        private bool _hasInitialFocus;

        public TextFieldCell()
        {
            // Must run first: it creates TextEntry and PromptLabel, which the tap handler and the
            // setters below use.
            InitializeComponent();

            // A tap on the row focuses the entry, or runs the custom command while editing is not
            // allowed.
            var tapListener = new TapGestureRecognizer();
            tapListener.Tapped += (o, e) =>
            {
                if (IsEditingAllowed)
                {
                    TextEntry.Focus();
                    return;
                }

                if (CustomTapCommand?.CanExecute(null) ?? false)
                    CustomTapCommand.Execute(null);
            };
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

        public string TextEntryText
        {
            get => (string)GetValue(TextEntryTextProperty);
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

        public bool IsEditingAllowed
        {
            get => (bool)GetValue(IsEditingAllowedProperty);
            set => SetValue(IsEditingAllowedProperty, value);
        }

        public ICommand CustomTapCommand
        {
            get => (ICommand)GetValue(CustomTapCommandProperty);
            set => SetValue(CustomTapCommandProperty, value);
        }

        /// <summary>
        /// Write-only setter that passes the value on to the inner prompt label.
        /// </summary>
        public string PromptLabelAutomationId { set => PromptLabel.AutomationId = value; }

        /// <summary>
        /// Automation id of the entry; pages find their phone rows by it.
        /// </summary>
        public string TextEntryAutomationId
        {
            get => TextEntry.AutomationId;
            set => TextEntry.AutomationId = value;
        }

        /// <summary>
        /// Makes <paramref name="source"/> the row's binding context and binds the prompt and the
        /// text to the named properties of it.
        /// </summary>
        public void UpdateBinding(object source, string promptLabelTextPath, string textEntryTextPath)
        {
            BindingContext = source;
            SetBinding(PromptLabelTextProperty, new Binding(promptLabelTextPath));
            SetBinding(TextEntryTextProperty, new Binding(textEntryTextPath));
        }

        /// <summary>
        /// Removes the prompt and text bindings, so the row no longer follows or writes to a source.
        /// </summary>
        public void RemoveBindings()
        {
            RemoveBinding(PromptLabelTextProperty);
            RemoveBinding(TextEntryTextProperty);
        }

        private static void OnIsEditingAllowedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (TextFieldCell)bindable;
            cell.TextEntry.IsReadOnly = !(bool)newValue;
        }
    }
}
