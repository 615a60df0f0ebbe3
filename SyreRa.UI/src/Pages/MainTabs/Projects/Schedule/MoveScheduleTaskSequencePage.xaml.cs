/*
 * Xamarin.Forms page tied to the move-task-sequence view model through its base page; when it
 * leaves the screen it turns searching off and clears any search still typed.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoveScheduleTaskSequencePage : BaseAppPage<IMoveScheduleTaskSequencePageViewModel>
    {
        public MoveScheduleTaskSequencePage()
        {
            InitializeComponent();
        }

        public MoveScheduleTaskSequencePage(Core.Entities.Constants.ParentPageKey parent)
        {
            // The parent key is set before the XAML loads.
            SetPageKey(parent);
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Model.CanPerformSearch = false;

            // Only an exactly empty text skips the cancel; a null text still goes on to cancel.
            if (Model.SearchBarText == string.Empty) return;

            Model.CancelSearch.CanExecute(null);
            Model.CancelSearch.Execute(null);
        }
    }
}
