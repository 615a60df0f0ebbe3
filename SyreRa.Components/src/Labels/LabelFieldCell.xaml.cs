/*
 * Defines a Xamarin.Forms cell that pairs a prompt label with a text element, TextEntry, and runs
 * an optional command when the cell is tapped. Two bindable properties, PromptLabelText and
 * TextEntryText, store their values on the cell, and their change callbacks copy each new string
 * into the matching child control. The other settable properties write straight to the child
 * controls and keep no value of their own.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Labels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelFieldCell
    {

        /// <summary>
        /// Defaults to null, so a tap does nothing until a command is bound or assigned.
        /// </summary>
        public static readonly BindableProperty CustomTapCommandProperty =
            BindableProperty.Create(
                "CustomTapCommand",
                typeof(ICommand),
                typeof(LabelFieldCell),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(
            "PromptLabelText",
            typeof(string),
            typeof(LabelFieldCell),
            propertyChanged: OnPromptLabelTextChanged);

        /// <summary>
        /// Binds two-way by default, but the only shown flow is from this property into
        /// TextEntry.Text through OnTextEntryTextChanged.
        /// </summary>
        public static readonly BindableProperty TextEntryTextProperty = BindableProperty.Create(
            "TextEntryText",
            typeof(string),
            typeof(LabelFieldCell),
            propertyChanged: OnTextEntryTextChanged,
            defaultBindingMode: BindingMode.TwoWay);

        public ICommand CustomTapCommand
        {
            get => (ICommand)GetValue(CustomTapCommandProperty);
            set => SetValue(CustomTapCommandProperty, value);
        }

        private bool _hasInitialFocus;

        public bool HasInitialFocus
        {
            get => _hasInitialFocus;
            // Setting true focuses TextEntry at once. Setting false only records the flag and does
            // not remove focus.
            set
            {
                _hasInitialFocus = value;
                if (value)
                {
                    TextEntry.Focus();
                }
            }
        }

        /// <summary>
        /// Write-only pass-through with no backing bindable property, so it cannot be read back or
        /// bound to.
        /// </summary>
        public string PromptLabelAutomationId
        {
            set => PromptLabel.AutomationId = value;
        }

        public string PromptLabelText
        {
            get => (string)GetValue(PromptLabelTextProperty);
            set => SetValue(PromptLabelTextProperty, value);
        }

        public string TextEntryAutomationId
        {
            get => TextEntry.AutomationId;
            set => TextEntry.AutomationId = value;
        }

        public string TextEntryText
        {
            get => (string)GetValue(TextEntryTextProperty);
            set => SetValue(TextEntryTextProperty, value);
        }

        public LineBreakMode PromptLabelLineBreakMode
        {
            set => PromptLabel.LineBreakMode = value;
        }

        public LineBreakMode TextEntryLabelLineBreakMode
        {
            set => TextEntry.LineBreakMode = value;
        }

        public TextAlignment PromptLabelVerticalTextAlignment
        {
            set => PromptLabel.VerticalTextAlignment = value;
        }

        /// <summary>
        /// Creates PromptLabel and TextEntry, so the pass-through setters must not run before this
        /// call.
        /// </summary>
        public LabelFieldCell()
        {
            InitializeComponent();
        }

        private static void OnPromptLabelTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null value fails the string pattern, so the child keeps its old text. Setting
            // "Name" and then null leaves "Name" shown.
            if (!(bindable is LabelFieldCell labelFieldCell) || !(newValue is string promptLabelText))
            {
                return;
            }

            labelFieldCell.PromptLabel.Text = promptLabelText;
        }

        private static void OnTextEntryTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is LabelFieldCell labelFieldCell) || !(newValue is string textEntryText))
            {
                return;
            }

            labelFieldCell.TextEntry.Text = textEntryText;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Both the CanExecute check and the Execute call pass null as the parameter.
            if (CustomTapCommand != null && CustomTapCommand.CanExecute(null) == true)
            {
                CustomTapCommand.Execute(null);
            }
        }
    }
}
