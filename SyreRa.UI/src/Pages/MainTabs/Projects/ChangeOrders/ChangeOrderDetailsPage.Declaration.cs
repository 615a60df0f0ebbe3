using SyreRa.Components.Collections;
using SyreRa.Components.Navigation;
using SyreRa.Core.Entities.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDetailsPage : BaseAppPage<IChangeOrderDetailsPageViewModel>
    {

    }
}
