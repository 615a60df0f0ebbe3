/*
 * Turns a tap anywhere on leafLayout into a run of a bindable Command, passing the bound
 * CommandParameter. Both values are set through bindable properties that default to one-way
 * binding.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Accordion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccordionLeafDisplay : ContentView
    {
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(AccordionLeafDisplay), default(object), BindingMode.OneWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AccordionLeafDisplay), default(ICommand), BindingMode.OneWay);
        public AccordionLeafDisplay()
        {
            InitializeComponent();
            // The handler reads Command and CommandParameter at tap time, so later rebinding takes
            // effect without re-attaching it.
            var clickRec = new TapGestureRecognizer();
            clickRec.Tapped += (s, e) =>
            {
                // A null Command makes the expression false, so a tap does nothing; Execute runs
                // only when CanExecute approves the current parameter.
                if (Command?.CanExecute(CommandParameter) ?? false)
                    Command?.Execute(CommandParameter);
            };
            // Clearing first leaves this tap recognizer as the only one on the layout.
            leafLayout.GestureRecognizers.Clear();
            leafLayout.GestureRecognizers.Add(clickRec);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}
