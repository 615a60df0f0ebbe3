/*
 * Xamarin.Forms page built from compiled XAML that blanks its own title each time it leaves the
 * screen.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultFilterPage : ContentPage
	{
		public DefaultFilterPage ()
		{
			InitializeComponent ();
		}

		protected override void OnDisappearing()
		{
			// The title reset is queued onto the UI thread, where page properties must be changed.
			Device.BeginInvokeOnMainThread(() =>
					{
						this.Title = string.Empty;
					});

		}
	}
}
