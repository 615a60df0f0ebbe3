/*
 * Code-behind for a XAML page compiled at build time, whose base class is typed on the
 * change-order details page view model interface.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoViewFinancialUserChangeOrderDetailsPage : BaseAppPage<INoViewFinancialUserChangeOrderDetailsPageViewModel>
    {
        public NoViewFinancialUserChangeOrderDetailsPage()
        {
            // Loads the compiled XAML markup and builds its elements; without this call the page
            // would show no content.
            InitializeComponent();
        }
    }
}
