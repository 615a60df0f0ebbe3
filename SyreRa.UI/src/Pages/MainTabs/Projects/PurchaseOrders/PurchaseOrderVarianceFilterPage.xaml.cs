/*
 * Filter page for purchase order variance, bound to its view model through the base page; leaving
 * the page cancels any pending search before the base page's disappearing logic runs.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrderVarianceFilterPage : BaseAppPage<IPurchaseOrderVarianceFilterPageViewModel>
    {
        public PurchaseOrderVarianceFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            // The cancel command runs only if the view model currently allows it, so leaving with
            // nothing to cancel does nothing.
            if (Model.CancelSearch.CanExecute(null))
            {
                Model.CancelSearch.Execute(null);
            }

            base.OnDisappearing();
        }
    }
}
