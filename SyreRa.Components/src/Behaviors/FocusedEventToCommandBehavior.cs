using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Runs <see cref="Command"/> with the focus event arguments each time the element gains
    /// focus.
    /// </summary>
    public class FocusedEventToCommandBehavior : BehaviorBase<VisualElement>
    {
        /// <summary>
        /// Run when the element gains focus and CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FocusedEventToCommandBehavior), null);

        /// <summary>
        /// Run when the element gains focus and CanExecute allows.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Focused += OnFocused;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.Focused -= OnFocused;
            base.OnDetachingFrom(bindable);
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            if (Command?.CanExecute(e) ?? false)
                Command.Execute(e);
        }
    }
}
