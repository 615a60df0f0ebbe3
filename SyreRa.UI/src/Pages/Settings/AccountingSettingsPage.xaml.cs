/*
 * Settings page for the account settings view model that, on leaving the screen, turns searching
 * off and runs the cancel-search command unless the search text is empty.
 */
using SyreRa.UI.Entities.Interfaces.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountingSettingsPage : BaseAppPage<IAccountSettingsPageViewModel>
    {
        public AccountingSettingsPage() : base()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Model.CanPerformSearch = false;

            // Only an exactly empty text skips cancelling, so a null search text still reaches the
            // cancel command.
            if (Model.SearchBarText == string.Empty)
                return;

            Model.CancelSearch.CanExecute(null);
            Model.CancelSearch.Execute(null);
        }
    }
}
