/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time, with its view model
 * type fixed through the generic base page.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSelectionItemOptionsPage : BaseAppPage<IAddSelectionItemOptionsPageViewModel>
    {
        public AddSelectionItemOptionsPage()
        {
            // This loads the page's XAML-declared controls, which stay unavailable until this call
            // runs.
            InitializeComponent();
        }
    }
}
