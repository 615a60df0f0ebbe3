/*
 * Code-behind page that builds its navigation title view from the view model's title and subtitle
 * whenever it appears, and blanks the view model's two toolbar image sources whenever it
 * disappears.
 */
using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTasksPage : BaseAppPage<INewScheduleTasksPageViewModel>
    {
        public NewScheduleTasksPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Built anew on every appearance, so the title bar shows the model's current title
            // values rather than those from the first appearance.
            SyreRaTitleView titleView =
                new SyreRaTitleView()
                {
                    Title = Model.PageTitle,
                    SubTitle = Model.PageSubTitle,
                    AdjustLeftMargin = true,
                };

            NavigationPage.SetTitleView(this, titleView);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Both image sources are reset to empty strings each time the page is hidden.
            Model.AddToolbarItemImageSource = string.Empty;
            Model.CalendarToolbarItemImageSource = string.Empty;
        }
    }
}
