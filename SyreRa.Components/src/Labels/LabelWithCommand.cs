using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Labels
{
    /// <summary>
    /// Label that runs <see cref="Command"/> with <see cref="CommandParameter"/> when tapped, while
    /// <see cref="ActOnGestures"/> is true.
    /// </summary>
    public class LabelWithCommand : Label
    {
        /// <summary>
        /// Run on tap when gestures are on and CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LabelWithCommand), null);

        /// <summary>
        /// Passed to <see cref="Command"/>.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(LabelWithCommand), null);

        /// <summary>
        /// Taps run the command only while this is true; defaults to false.
        /// </summary>
        public static readonly BindableProperty ActOnGesturesProperty = BindableProperty.Create(nameof(ActOnGestures), typeof(bool), typeof(LabelWithCommand), false);

        public LabelWithCommand()
        {
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += (sender, e) =>
            {
                if (ActOnGestures && (Command?.CanExecute(CommandParameter) ?? false))
                    Command.Execute(CommandParameter);
            };
            GestureRecognizers.Add(tapped);
        }

        /// <summary>
        /// Run on tap when gestures are on and CanExecute allows.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Passed to <see cref="Command"/>.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Taps run the command only while this is true.
        /// </summary>
        public bool ActOnGestures
        {
            get => (bool)GetValue(ActOnGesturesProperty);
            set => SetValue(ActOnGesturesProperty, value);
        }
    }
}
