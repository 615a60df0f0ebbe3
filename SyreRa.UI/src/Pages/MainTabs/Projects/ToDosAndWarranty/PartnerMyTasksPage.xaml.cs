/*
 * Lets the back button act first on the embedded web view, and only hands it to normal page
 * handling when the web view reports no back step.
 */
using System;

using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ToDosAndWarranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerMyTasksPage : BaseAppPage<IPartnerMyTasksPageViewModel>
    {
        public PartnerMyTasksPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Uses async void to match the event-handler signature, and removes this page from the
        /// navigation stack.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            HybridMyTasksWebView.TryGoBack();

            // Returning true consumes the press so the page stays open; otherwise the base
            // handling runs.
            if (HybridMyTasksWebView.CompletedInternalBack)
            {
                return true;
            }
            
            return base.OnBackButtonPressed();
        }
    }
}
