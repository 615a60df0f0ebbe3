/*
 * A page compiled from XAML, with its tasks filter view model type set through the generic base
 * page.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksFilterPage : BaseAppPage<ITasksFilterPageViewModel>
    {
        public TasksFilterPage()
        {
            // Builds the page from its compiled XAML, so named elements are available only after
            // this call.
            InitializeComponent();
        }
    }
}
