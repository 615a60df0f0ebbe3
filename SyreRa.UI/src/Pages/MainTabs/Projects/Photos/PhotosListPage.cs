/*
 * Page hosting a hybrid photos-list web view; the back button first asks the web view to go back
 * before normal page navigation.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Photos
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhotosListPage : BaseAppPage<IPhotosListPageViewModel>
	{
		public PhotosListPage()
		{
			InitializeComponent();
		}

		private async void NavigateBack(object sender, System.EventArgs args)
		{
			await Navigation.PopAsync();
		}

		protected override bool OnBackButtonPressed()
		{
			hybridPhotosListWebView.TryGoBack();

			// Returning true consumes the back press so the page stays open; otherwise base
			// handling runs.
			if (hybridPhotosListWebView.CompletedInternalBack)
			{
				return true;
			}

			return base.OnBackButtonPressed();
		}
	}
}
