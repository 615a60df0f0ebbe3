/*
 * Xamarin.Forms page bound to an IEditScheduleTaskAssigneesPageViewModel; it can take a parent
 * page key and clears the view model's done toolbar text when the page disappears.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using Xamarin.Forms.Xaml;


namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditScheduleTaskAssigneesPage : BaseAppPage<IEditScheduleTaskAssigneesPageViewModel>
    {
        public EditScheduleTaskAssigneesPage()
        {
            InitializeComponent();
        }

        public EditScheduleTaskAssigneesPage(ParentPageKey key)
        {
            // The key is stored before InitializeComponent, so it is already set while the XAML
            // loads.
            SetPageKey(key);
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            // Blanks the done toolbar text on the view model before the base disappearing logic
            // runs.
            Model.DoneToolBarItemText = string.Empty;
            base.OnDisappearing();
        }
    }
}
