/*
 * Page for the communication selectable items view model that turns on the navigation bar and back
 * button each time it appears, and cancels an active search through the view model's command when
 * it disappears.
 */
using SyreRa.Components.Search;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationSelectableItemsPage : BaseAppPage<ICommunicationSelectableItemsPageViewModel>
    {

        public CommunicationSelectableItemsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This is applied on every appearance, not once in the constructor.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clear the search when you navigate away from the page
            if (Model.SearchBarText == string.Empty)
                return;

            // An empty search text returns early; otherwise the command runs only if CanExecute
            // allows it.
            if (Model.CancelSearch.CanExecute(null))
                Model.CancelSearch.Execute(null);
        }
    }
}
