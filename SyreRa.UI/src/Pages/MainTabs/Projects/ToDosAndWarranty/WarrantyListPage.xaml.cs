/*
 * Routes back navigation: the hardware back button first asks the hybrid web view to step back,
 * and the page is left only when that step did not complete.
 */
using System;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.ToDosAndWarranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantyListPage : BaseAppPage<IWarrantyListPageViewModel>
    {
        

        public WarrantyListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page; it is async void to fit the event handler signature.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridWarrantyWebView.TryGoBack();

            // Returning true consumes the back press so the page stays; otherwise the default
            // handling runs.
            if (hybridWarrantyWebView.CompletedInternalBack)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
