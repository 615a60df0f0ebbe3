using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Attached command for a ListView: tapping a row runs the command with the row's item.
    /// </summary>
    public static class ListViewCommand
    {
        /// <summary>
        /// Command run with the tapped item when CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(ListViewCommand), null, propertyChanged: OnCommandChanged);

        /// <summary>
        /// Reads the command attached to a list.
        /// </summary>
        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        /// <summary>
        /// Attaches a command to a list.
        /// </summary>
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is ListView listView))
                return;

            // Unhooking first keeps exactly one handler however often the command changes.
            listView.ItemTapped -= OnItemTapped;
            if (newValue != null)
                listView.ItemTapped += OnItemTapped;
        }

        private static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var command = GetCommand((BindableObject)sender);

            if (command?.CanExecute(e.Item) ?? false)
                command.Execute(e.Item);
        }
    }
}
