/*
 * A compiled XAML page, specialised through BaseAppPage with the purchase orders assignee filter
 * view model interface.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersAssigneeFilterPage : BaseAppPage<IPurchaseOrdersAssigneeFilterPageViewModel>
    {
        /// <summary>
        /// Loads the page's XAML-defined layout.
        /// </summary>
        public PurchaseOrdersAssigneeFilterPage() => InitializeComponent();
    }
}
