/*
 * Builds the purchase orders page for one project, titled with the project's name, with a view
 * model resolved from the app container for that project id.
 */
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.ViewModels.MainTabs.Projects.PurchaseOrders;
using Autofac;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersPage
    {
        public PurchaseOrdersPage(int projectId, ProjectItem projectItem)
        {
            InitializeComponent();
            Title = projectItem.Name;
            // Autofac matches the NamedParameter by name, so the resolved implementation's
            // constructor parameter must be called projectId.
            ViewModel = App.AppContainer.Resolve<IPurchaseOrdersPageViewModel>
                (new NamedParameter("projectId", projectId));
        }
    }
}
