using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Buttons
{
    /// <summary>
    /// A button whose face is any view: the inner view is shown as content, and a tap anywhere on
    /// it runs <see cref="Command"/> with <see cref="CommandParameter"/>.
    /// </summary>
    [ContentProperty(nameof(InnerContext))]
    public class ContentButton : ContentView
    {
        /// <summary>
        /// Run on tap when its CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ContentButton), null);

        /// <summary>
        /// Passed to <see cref="Command"/>.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ContentButton), null);

        public ContentButton()
        {
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += (sender, e) =>
            {
                // With no command, or when CanExecute returns false, a tap does nothing.
                if (Command?.CanExecute(CommandParameter) ?? false)
                    Command.Execute(CommandParameter);
            };
            GestureRecognizers.Add(tapped);
        }

        /// <summary>
        /// Run on tap when its CanExecute allows.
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
        /// The view shown as the button's face.
        /// </summary>
        public View InnerContext
        {
            get => Content;
            set => Content = value;
        }
    }
}
