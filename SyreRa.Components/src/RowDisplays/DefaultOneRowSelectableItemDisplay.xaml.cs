/*
 * A Xamarin.Forms row view with a text label and a right-side image that runs a bound command when
 * the row is tapped. The constructor attaches a single tap recognizer to the XAML grid. On each
 * tap it reads the current Command and CommandParameter values, so bindings set after construction
 * still take effect. Text and image settings are bindable properties, while the two automation id
 * setters write straight to the named XAML elements.
 */
using System.Windows.Input;
using SyreRa.Components.Resources;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowSelectableItemDisplay : ContentView
    {
        public DefaultOneRowSelectableItemDisplay()
        {
            // Must run first so that CellGrid, MaintTextLabel and RightImage exist before they are
            // used below.
            InitializeComponent();

            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                // With no command bound, a tap does nothing; otherwise CanExecute decides whether
                // Execute runs.
                if (Command.IsNull())
                    return;

                if (Command.CanExecute(CommandParameter))
                    Command.Execute(CommandParameter);
            };

            // Clearing first leaves the grid with only this recognizer, dropping any declared in
            // XAML.
            CellGrid.GestureRecognizers.Clear();
            CellGrid.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Every property here defaults to TwoWay binding mode.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty
            = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(DefaultOneRowSelectableItemDisplay), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty
            = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DefaultOneRowSelectableItemDisplay), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MainTextProperty
            = BindableProperty.Create(nameof(MainText), typeof(string), typeof(DefaultOneRowSelectableItemDisplay), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty RightImageSourceProperty
            = BindableProperty.Create(nameof(RightImageSource), typeof(string), typeof(DefaultOneRowSelectableItemDisplay), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The only property given an explicit default, false; the reference-typed ones default to
        /// null.
        /// </summary>
        public static readonly BindableProperty ShowRightImageProperty
            = BindableProperty.Create(nameof(ShowRightImage), typeof(bool), typeof(DefaultOneRowSelectableItemDisplay), false, BindingMode.TwoWay);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string MainText
        {
            get { return (string)GetValue(MainTextProperty); }
            set { SetValue(MainTextProperty, value); }
        }

        /// <summary>
        /// Write-only and not bindable: the value goes directly to the label's AutomationId and
        /// cannot be read back here.
        /// </summary>
        public string MainTextAutomationId
        {
            set
            {
                MaintTextLabel.AutomationId = value;
            }
        }

        /// <summary>
        /// Like MainTextAutomationId, this writes straight to the image element and stores nothing.
        /// </summary>
        public string RightImageAutomationId
        {
            set
            {
                RightImage.AutomationId = value;
            }
        }

        public string RightImageSource
        {
            get { return (string)GetValue(RightImageSourceProperty); }
            set { SetValue(RightImageSourceProperty, value); }
        }

        public bool ShowRightImage
        {
            get { return (bool)GetValue(ShowRightImageProperty); }
            set { SetValue(ShowRightImageProperty, value); }
        }
    }
}
