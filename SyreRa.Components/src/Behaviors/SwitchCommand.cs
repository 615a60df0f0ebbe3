using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Attached command for a Switch: each toggle runs the command with the switch's new state, or
    /// with its opposite while <see cref="IsReversedProperty"/> is true.
    /// </summary>
    public static class SwitchCommand
    {
        /// <summary>
        /// Command run on every toggle when CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(SwitchCommand), null, propertyChanged: OnCommandChanged);

        /// <summary>
        /// False by default; true passes the opposite of the new state.
        /// </summary>
        public static readonly BindableProperty IsReversedProperty = BindableProperty.CreateAttached("IsReversed", typeof(bool), typeof(SwitchCommand), false);

        /// <summary>
        /// Reads the command attached to a switch.
        /// </summary>
        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        /// <summary>
        /// Attaches a command to a switch.
        /// </summary>
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        /// <summary>
        /// Reads whether the switch passes the opposite of its state.
        /// </summary>
        public static bool GetIsReversed(BindableObject view) => (bool)view.GetValue(IsReversedProperty);

        /// <summary>
        /// Sets whether the switch passes the opposite of its state.
        /// </summary>
        public static void SetIsReversed(BindableObject view, bool value) => view.SetValue(IsReversedProperty, value);

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Switch toggle))
                return;

            // Unhooking first keeps exactly one handler however often the command changes.
            toggle.Toggled -= OnToggled;
            if (newValue != null)
                toggle.Toggled += OnToggled;
        }

        private static void OnToggled(object sender, ToggledEventArgs e)
        {
            var toggle = (BindableObject)sender;
            var command = GetCommand(toggle);
            var parameter = GetIsReversed(toggle) ? !e.Value : e.Value;

            if (command?.CanExecute(parameter) ?? false)
                command.Execute(parameter);
        }
    }
}
