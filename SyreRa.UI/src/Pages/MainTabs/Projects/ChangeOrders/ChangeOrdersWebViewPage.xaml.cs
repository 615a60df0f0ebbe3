/*
 * Hosts a web view page whose hardware back button first tries to step back inside the web view,
 * and only pops the page when that did not happen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrdersWebViewPage
    {
        public ChangeOrdersWebViewPage()
        {
            InitializeComponent();
        }

        async void NavigateBack(object sender, System.EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridChangeOrderListWebView.TryGoBack();

            // Returning true consumes the back press, so the page stays open while the web view
            // handled it.
            if (hybridChangeOrderListWebView.CompletedInternalBack)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
