/*
 * Code-behind for a compiled XAML page typed to a dashboard view model; its only logic removes the
 * page from the navigation stack.
 */
namespace SyreRa.UI.Pages.MainTabs.CeoDashboard
{
    using Xamarin.Forms.Xaml;

   

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CeoDashboardPage : BaseAppPage<SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard.ICeoDashboardPageViewModel>
    {
        public CeoDashboardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has the event-handler signature, so it is async void; any exception from PopAsync is not
        /// caught here.
        /// </summary>
        private async void NavigateBack(object sender, System.EventArgs args)
        {
            await Navigation.PopAsync();
        }
    }
}
