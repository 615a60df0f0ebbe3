using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditChangeOrderPage : BaseAppPage<IAddEditChangeOrderPageViewModel>
    {
        public AddEditChangeOrderPage() { InitializeComponent(); }

        /// <summary>
        /// Returning true consumes the hardware back press, so the page is never popped this way;
        /// leaving only in-page navigation.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The soft input setting is Android-specific; other platforms skip both switches.
            if (Device.RuntimePlatform != "Android")
                return;

            // NOTE:  The AddEditChangeOrderPage has multiple appearances and disappearances, 
            // and we want to prevent window soft input mode from resetting, so setting it
            // to a more fault-tolerant mode here
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform != "Android")
                return;

            // Restores panning when the page goes away, so other pages keep Pan; this setting is
            // application-wide, not per page.
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }
    }
}
