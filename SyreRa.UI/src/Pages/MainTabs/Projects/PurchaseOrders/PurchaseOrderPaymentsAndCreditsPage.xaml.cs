/*
 * Xamarin.Forms page code-behind whose layout comes from compiled XAML, typed to its view model
 * interface through BaseAppPage.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrderPaymentsAndCreditsPage : BaseAppPage<IPurchaseOrderPaymentsAndCreditsPageViewModel>
    {
        public PurchaseOrderPaymentsAndCreditsPage()
        {
            // Builds the controls declared in the matching XAML, so it must run before any code
            // uses them.
            InitializeComponent();
        }
    }
}
