/*
 * Page for choosing partners that shows the navigation bar and back button each time it appears,
 * and on leaving cancels any search still entered through its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPartnersPage : BaseAppPage<ISelectPartnersPageViewModel>
    {
        public SelectPartnersPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only text equal to string.Empty skips the cancel, so a null search text still
            // reaches the cancel command.
            if (Model.SearchBarText == string.Empty)
                return;

            Model.CancelSearch.CanExecute(null);
            Model.CancelSearch.Execute(null);
        }
    }
}
