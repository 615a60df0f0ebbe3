using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Runs <see cref="Command"/> each time the search bar's text changes. The command gets the
    /// text-changed arguments, passed through <see cref="Converter"/> when one is set.
    /// </summary>
    public class SearchBarTextChangedToCommandBehavior : BehaviorBase<SearchBar>
    {
        /// <summary>
        /// Run on every text change when CanExecute allows.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SearchBarTextChangedToCommandBehavior), null);

        /// <summary>
        /// Run on every text change when CanExecute allows.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Turns the text-changed arguments into the command parameter.
        /// </summary>
        public IValueConverter Converter { get; set; }

        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var parameter = Converter != null ? Converter.Convert(e, typeof(object), null, CultureInfo.CurrentUICulture) : e;

            if (Command?.CanExecute(parameter) ?? false)
                Command.Execute(parameter);
        }
    }
}
