/*
 * A Xamarin.Forms purchase-order filter page whose pickers show the view model's current status
 * and variance selections each time the page appears.
 */
using Autofac;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersFilterPage : BaseAppPage<IPurchaseOrdersFilterPageViewModel>
    {
        public PurchaseOrdersFilterPage()
        {
            InitializeComponent();
        }


        protected override void OnAppearing() 
        {
            base.OnAppearing();
            // Set on every appearance, not only at construction, so reopening the page shows the
            // selections Model holds at that moment.
            purchaseOrderStatusTypePicker.SelectedItem = Model.SelectedPurchaseOrderStatusType;
            varianceTypePicker.SelectedItem = Model.SelectedVarianceType;
        }
    }
}
