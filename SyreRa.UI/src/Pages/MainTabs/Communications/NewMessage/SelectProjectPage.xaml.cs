/*
 * Page bound to an ISelectProjectPageViewModel that shows the navigation bar and back button each
 * time it appears, and cancels any active search through the view model when it is left.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.NewMessage
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectProjectPage : BaseAppPage<ISelectProjectPageViewModel>
	{
		public SelectProjectPage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			NavigationPage.SetHasNavigationBar(this, true);
			NavigationPage.SetHasBackButton(this, true);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Cancel runs only when the search text is not the empty string.
			if (Model.SearchBarText == string.Empty)
			{
				return;
			}

			Model.CancelSearch.CanExecute(null);
			Model.CancelSearch.Execute(null);
		}
	}
}
