/*
 * Shows a Xamarin.Forms calendar page that, on each appearance, replaces the navigation bar title
 * with a custom title view built from the view model's page title and subtitle.
 */
using Autofac;
using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleCalendarPage : BaseAppPage<IScheduleCalendarPageViewModel>
    {
        public ScheduleCalendarPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new title view is built on every appearance, so it shows the Model's current title
            // values.
            var titleView = new SyreRaTitleView
            {
                Title = Model.PageTitle,
                SubTitle = Model.PageSubTitle,
                AdjustLeftMargin = true
            };

            NavigationPage.SetTitleView(this, titleView);
        }
    }
}
