/*
 * Code-behind for the purchase orders page: on appearing it sets a title view from the view
 * model's title, subtitle and add flag, and on disappearing it clears the add-button image and
 * cancels search.
 */
using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersPage : BaseAppPage<IPurchaseOrdersPageViewModel>
    {
        public PurchaseOrdersPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebuilt on every appearance, so the title shows the model's current values each time
            // the page returns.
            var titleView = new SyreRaTitleView()
            {
                Title = Model.PageTitle,
                SubTitle = Model.PageSubTitle,
                AdjustLeftMargin = Model.CanAddPurchaseOrder,
            };
            NavigationPage.SetTitleView(this, titleView);
        }

        protected override void OnDisappearing()
        {
            Model.AddPurchaseOrderToolbarItemImageSource = string.Empty;

            // Execute runs only when CanExecute allows it.
            if (Model.CancelSearch.CanExecute(null))
            {
                Model.CancelSearch.Execute(null);
            }

            base.OnDisappearing();
        }
    }
}
