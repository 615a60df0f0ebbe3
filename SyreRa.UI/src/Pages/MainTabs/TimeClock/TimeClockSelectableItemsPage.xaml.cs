/*
 * Shows a compiled XAML page over a selectable-items view model; each time the page disappears it
 * clears the search text and hides the no-results screen and the cancel button.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeClockSelectableItemsPage : BaseAppPage<ITimeClockSelectableItemsPageViewModel>
    {
        public TimeClockSelectableItemsPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The reset runs after the base handler, on the same Model instance the page is bound
            // to.
            Model.SearchBarText = string.Empty;
            Model.ShowNoResultsScreen = false;
            Model.ShowCancelButton = false;
        }
    }
}
