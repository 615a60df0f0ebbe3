using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAddEditPurchaseOrderLineItemPage : BaseAppPage<IViewAddEditPurchaseOrderLineItemPageViewModel>
    {
    }
}
