/*
 * Provides an error-state view whose subtitle text and retry command are bindable properties, so a
 * hosting page can set or bind them.
 */
namespace SyreRa.UI.ContentViews
{
	using System.Windows.Input;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DefaultErrorStateView : ContentView
	{
		public static readonly BindableProperty SubtitleErrorTextProperty = BindableProperty.Create(
			nameof(SubtitleErrorText),
			typeof(string),
			typeof(DefaultErrorStateView),
			default(string),
			BindingMode.OneWay);

		public static readonly BindableProperty RetryCommandProperty = BindableProperty.Create(
			nameof(RetryCommand),
			typeof(ICommand),
			typeof(DefaultErrorStateView),
			default(ICommand),
			BindingMode.OneWay);

		public DefaultErrorStateView()
		{
			InitializeComponent();
			// This runs after InitializeComponent because Content exists only once the XAML is
			// loaded. Binding the inner Content to the view, rather than the view itself, leaves
			// the view's own BindingContext free to be inherited from its parent.
			Content.BindingContext = this;
		}

		public string SubtitleErrorText
		{
			get => (string)GetValue(SubtitleErrorTextProperty);
			set => SetValue(SubtitleErrorTextProperty, value);
		}

		public ICommand RetryCommand
		{
			get => (ICommand)GetValue(RetryCommandProperty);
			set => SetValue(RetryCommandProperty, value);
		}
	}
}
