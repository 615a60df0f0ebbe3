/*
 * Xamarin.Forms page, loaded from its compiled XAML and typed to
 * INewScheduleTaskDetailsPageViewModel through BaseAppPage, that hides the navigation bar in both
 * constructors.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTaskDetailsPage : BaseAppPage<INewScheduleTaskDetailsPageViewModel>
    {
        public NewScheduleTaskDetailsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Overload that receives a ParentPageKey.
        /// </summary>
        public NewScheduleTaskDetailsPage(ParentPageKey key)
        {
            // The key is set before InitializeComponent, so it is already in place while the XAML
            // loads.
            SetPageKey(key);
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #region - Overrides -

        /// <summary>
        /// Only delegates to the base implementation.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #endregion
    }
}
