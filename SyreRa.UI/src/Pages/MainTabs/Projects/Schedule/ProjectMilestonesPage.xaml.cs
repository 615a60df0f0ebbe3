/*
 * Xamarin.Forms page over a milestones view model that empties the model's milestone collection
 * each time the page leaves the screen.
 */
using SyreRa.UI.Entities.DisplayModels.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectMilestonesPage : BaseAppPage<IProjectMilestonesPageViewModel>
    {
        public ProjectMilestonesPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs after the base handler, so the page shows an empty list until the collection is
            // filled again.
            Model.ProjectMileStones.Clear();
        }
    }
}
