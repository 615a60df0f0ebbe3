/*
 * Shows a placeholder for an empty list, with its parts created by compiled XAML.
 * InitializeComponent in the constructor creates the named elements IconImage, DescriptionLabel
 * and ActionButton. The property-changed callbacks write straight onto those elements, so they
 * rely on the constructor having run first. The icon source and the three automation ids reach the
 * view this way, while Description, ActionButtonText, Command and IsActionButtonVisible are kept
 * as stored bindable values.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.EmptyStates
{
    /// <summary>
    /// Shown in place of an empty list: an icon, a description, and an action button (for example
    /// "create the first item") that runs <see cref="Command"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultListEmptyStateView : ContentView
    {
        /// <summary>
        /// Image file shown above the description.
        /// </summary>
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(string), typeof(DefaultListEmptyStateView), default(string), propertyChanged: OnIconImageSourceChanged);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(DefaultListEmptyStateView), default(string));

        public static readonly BindableProperty ActionButtonTextProperty = BindableProperty.Create(nameof(ActionButtonText), typeof(string), typeof(DefaultListEmptyStateView), default(string));

        /// <summary>
        /// Run by the action button.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DefaultListEmptyStateView), default(ICommand));

        /// <summary>
        /// Defaults to false, so the action button shows only for users allowed to act.
        /// </summary>
        public static readonly BindableProperty IsActionButtonVisibleProperty = BindableProperty.Create(nameof(IsActionButtonVisible), typeof(bool), typeof(DefaultListEmptyStateView), false);

        /// <summary>
        /// Changed callbacks do not run for the default null, so each element keeps whatever
        /// AutomationId the XAML gave it until a caller sets one here. Xamarin.Forms lets an
        /// element's AutomationId be set only once, so assigning an id to an element that already
        /// has one throws InvalidOperationException.
        /// </summary>
        public static readonly BindableProperty ActionButtonAutomationIdProperty = BindableProperty.Create(nameof(ActionButtonAutomationId), typeof(string), typeof(DefaultListEmptyStateView), default(string), propertyChanged: (b, o, n) => ((DefaultListEmptyStateView)b).ActionButton.AutomationId = (string)n);

        public static readonly BindableProperty DescriptionLabelAutomationIdProperty = BindableProperty.Create(nameof(DescriptionLabelAutomationId), typeof(string), typeof(DefaultListEmptyStateView), default(string), propertyChanged: (b, o, n) => ((DefaultListEmptyStateView)b).DescriptionLabel.AutomationId = (string)n);

        public static readonly BindableProperty IconImageAutomationIdProperty = BindableProperty.Create(nameof(IconImageAutomationId), typeof(string), typeof(DefaultListEmptyStateView), default(string), propertyChanged: (b, o, n) => ((DefaultListEmptyStateView)b).IconImage.AutomationId = (string)n);

        public DefaultListEmptyStateView()
        {
            // This must stay the first step. It creates IconImage, DescriptionLabel and
            // ActionButton, which every changed callback in this class dereferences.
            InitializeComponent();
        }

        public string IconImageSource
        {
            get => (string)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string ActionButtonText
        {
            get => (string)GetValue(ActionButtonTextProperty);
            set => SetValue(ActionButtonTextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool IsActionButtonVisible
        {
            get => (bool)GetValue(IsActionButtonVisibleProperty);
            set => SetValue(IsActionButtonVisibleProperty, value);
        }

        public string ActionButtonAutomationId
        {
            get => (string)GetValue(ActionButtonAutomationIdProperty);
            set => SetValue(ActionButtonAutomationIdProperty, value);
        }

        public string DescriptionLabelAutomationId
        {
            get => (string)GetValue(DescriptionLabelAutomationIdProperty);
            set => SetValue(DescriptionLabelAutomationIdProperty, value);
        }

        public string IconImageAutomationId
        {
            get => (string)GetValue(IconImageAutomationIdProperty);
            set => SetValue(IconImageAutomationIdProperty, value);
        }

        /// <summary>
        /// Copies the new path onto the named image. The string converts implicitly to an
        /// ImageSource, so a value set on this property reaches the image with no binding in
        /// between.
        /// </summary>
        private static void OnIconImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DefaultListEmptyStateView)bindable).IconImage.Source = (string)newValue;
        }
    }
}
