/*
 * A tappable three-column row: the constructor puts one tap recognizer on CellGrid, which runs the
 * bound Command with CommandParameter when CanExecute allows it. Command, CommandParameter and the
 * three column texts are bindable properties. Styling, padding, alignment and right-image
 * visibility are set-only properties that write straight through to elements named in the XAML, so
 * they cannot be read back or used as binding targets.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Projects.Hours
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetEstimatedHourDisplay : ContentView
    {
        public BudgetEstimatedHourDisplay()
        {
            // InitializeComponent must run first, because it creates CellGrid and the labels that
            // this constructor and the setters below use.
            InitializeComponent();

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) => {
                // A null Command makes the expression null, which ?? turns into false, so a tap
                // with no command does nothing. CanExecute is checked with the same parameter that
                // Execute receives.
                if (Command?.CanExecute(CommandParameter) ?? false)
                {
                    Command?.Execute(CommandParameter);
                }
            };

            // Clearing first leaves exactly one recognizer on the grid, so one tap runs the
            // command at most once even if the XAML added its own recognizers.
            CellGrid.GestureRecognizers.Clear();
            CellGrid.GestureRecognizers.Add(tapGesture);
        }

        public bool RightImageVisible
        {
            set => RightImage.IsVisible = value;
        }

        public TextAlignment VerticalTextAlignment
        {
            set
            {
                // One value aligns all three labels, which keeps the columns level in the row.
                FirstColumnTextLabel.VerticalTextAlignment = value;
                SecondColumnTextLabel.VerticalTextAlignment = value;
                ThirdColumnTextLabel.VerticalTextAlignment = value;
            }
        }

        public Thickness MainGridPadding
        {
            set => CellGrid.Padding = value;
        }

        public Style FirstColumnTextStyle
        {
            set => FirstColumnTextLabel.Style = value;
        }

        public Style SecondColumnTextStyle
        {
            set => SecondColumnTextLabel.Style = value;
        }

        public Style ThirdColumnTextStyle
        {
            set => ThirdColumnTextLabel.Style = value;
        }

        public ICommand Command
        {
            // Command and CommandParameter are read when the tap happens, so a binding change
            // applies to the next tap.
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public string FirstColumnText
        {
            get => (string)GetValue(FirstColumnTextProperty);
            set => SetValue(FirstColumnTextProperty, value);
        }

        public string SecondColumnText
        {
            get => (string)GetValue(SecondColumnTextProperty);
            set => SetValue(SecondColumnTextProperty, value);
        }

        public string ThirdColumnText
        {
            get => (string)GetValue(ThirdColumnTextProperty);
            set => SetValue(ThirdColumnTextProperty, value);
        }

        /// <summary>
        /// Each default is null with one-way binding, so values flow from the binding source into
        /// this view only.
        /// </summary>
        public static readonly BindableProperty FirstColumnTextProperty =
           BindableProperty.Create(nameof(FirstColumnText), typeof(string), typeof(BudgetEstimatedHourDisplay), null, BindingMode.OneWay);

        public static readonly BindableProperty SecondColumnTextProperty =
            BindableProperty.Create(nameof(SecondColumnText), typeof(string), typeof(BudgetEstimatedHourDisplay), null, BindingMode.OneWay);

        public static readonly BindableProperty ThirdColumnTextProperty =
            BindableProperty.Create(nameof(ThirdColumnText), typeof(string), typeof(BudgetEstimatedHourDisplay), null, BindingMode.OneWay);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(BudgetEstimatedHourDisplay), null, BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BudgetEstimatedHourDisplay), null, BindingMode.OneWay);
    }
}
