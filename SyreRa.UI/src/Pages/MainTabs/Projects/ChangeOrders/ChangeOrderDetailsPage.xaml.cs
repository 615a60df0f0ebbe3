/*
 * Xamarin.Forms page for change order details, with compiled XAML and a base class typed to
 * IChangeOrderDetailsPageViewModel.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDetailsPage : BaseAppPage<IChangeOrderDetailsPageViewModel>
    {
        public ChangeOrderDetailsPage()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
