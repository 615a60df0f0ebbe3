/*
 * Hosts a web view page without a navigation bar, where both the hardware back button and the
 * on-screen back button first try to step back within the web view's own history. Only if that
 * internal back did not complete, or navigation failed, does the page leave.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Interfaces.DeadEnds;

namespace SyreRa.UI.Pages.DeadEnds
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommunityWebViewPage : BaseAppPage<ICommunityWebViewPageViewModel>
	{
		public CommunityWebViewPage()
		{
			InitializeComponent();
			
			NavigationPage.SetHasNavigationBar(this, false);
		}

        protected override bool OnBackButtonPressed()
        {
            hybridWebView.TryGoBack();

            // Returning true consumes the hardware back press so the page stays open; otherwise
            // default back handling runs.
            if (hybridWebView.CompletedInternalBack && !hybridWebView.NavigationFailed)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            hybridWebView.TryGoBack();

            if (hybridWebView.CompletedInternalBack && !hybridWebView.NavigationFailed)
            {
                return;
            }

            await PopPageAsync();
        }

        private async Task PopPageAsync()
        {
            await Task.CompletedTask;

            // The pop command runs only when CanExecute allows it; otherwise the click does
            // nothing.
            if (Model.PopReadOnlyWebViewPage.CanExecute(null))
            {
                Model.PopReadOnlyWebViewPage.Execute(null);
            }
        }
    }
}
