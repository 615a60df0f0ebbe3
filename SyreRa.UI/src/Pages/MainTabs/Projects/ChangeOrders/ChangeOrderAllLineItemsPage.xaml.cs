/*
 * Code-behind for a XAML-compiled page that sets its view model type to
 * IChangeOrderAllLineItemsPageViewModel through BaseAppPage.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderAllLineItemsPage : BaseAppPage<IChangeOrderAllLineItemsPageViewModel>
    {
        public ChangeOrderAllLineItemsPage()
        {
            // Builds the page's controls from the XAML markup; named elements are null until this
            // runs.
            InitializeComponent();
        }
    }
}
