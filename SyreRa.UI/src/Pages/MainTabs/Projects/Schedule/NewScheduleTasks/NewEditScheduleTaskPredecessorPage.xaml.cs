/*
 * Each time the page appears, it copies the view model's two selected values into their pickers
 * and rebuilds the navigation bar title from the model's title and subtitle.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Toolbar;
using SyreRa.UI.Pages;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEditScheduleTaskPredecessorPage : BaseAppPage<INewEditScheduleTaskPredecessorPageViewModel>
    {
        public NewEditScheduleTaskPredecessorPage(SyreRa.Core.Entities.Constants.ParentPageKey key) { SetPageKey(key); InitializeComponent(); }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These run on every appearance rather than once in the constructor, so the pickers
            // match the model again after returning to the page.
            predecessorTypePicker.SelectedItem = Model.SelectedPredecessorType;
            predecessorLagLeadPicker.SelectedItem = Model.SelectedLagLeadType;

            SyreRaTitleView syreRaTitleView = new SyreRaTitleView()
            {
                Title = Model.PageTitle,
                SubTitle = Model.PageSubTitle
            };

            // This replaces any title view set on an earlier appearance with a new one.
            NavigationPage.SetTitleView(this, syreRaTitleView);
        }
    }
}
