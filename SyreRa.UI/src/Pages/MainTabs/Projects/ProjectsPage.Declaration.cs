using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProjectsPage : BaseAppPage<IProjectsPageViewModel>
    {
    }
}
