/*
 * Shows the navigation bar and back button each time the page appears, and on leaving runs the
 * model's CancelSearch command if search text is present.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BidConversationsPage
    {
        public BidConversationsPage() => InitializeComponent();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A null SearchBarText is not equal to string.Empty, so it still reaches the cancel
            // steps.
            if (this.Model.SearchBarText == string.Empty) return;
            this.Model.CancelSearch.CanExecute(null);
            this.Model.CancelSearch.Execute(null);
        }
    }
}
