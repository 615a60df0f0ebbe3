using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Estimates;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    public partial class ViewAddEditPurchaseOrderLineItemPage : BaseAppPage<IViewAddEditPurchaseOrderLineItemPageViewModel>
    {
        #region Constructors

        // Xamarin Constructor.
        public ViewAddEditPurchaseOrderLineItemPage()
        {
            // Needs to call InitializeComponent first because the line below uses the default view model which depends on 
            // some UI controls to be set.
            InitializeComponent();

            // The default view model is applied before any caller-supplied one, so the page always
            // has a view model; the arg constructor then replaces it through its chained call.
            this.SetViewModel(this._DefaultViewModel);
        }

        // Arg constructor.
        public ViewAddEditPurchaseOrderLineItemPage(IViewAddEditPurchaseOrderLineItemPageViewModel viewModel) : this()
        {
            // Runs after this() has finished, so the passed view model overrides the default one.
            this.SetViewModel(viewModel);
        }

        #endregion
    }
}
