/*
 * Shows a job log list hosted in a hybrid web view, adjusting Android soft-keyboard handling and
 * the hardware back button for that view. On Android, appearing sets the app-wide keyboard mode to
 * Resize and disappearing sets it to Pan, while other platforms skip both calls.
 */
using System;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.JobLogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.JobLogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobLogListPage : BaseAppPage<IJobLogListPageViewModel>
    {
        public JobLogListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The mode is set on Application.Current, so it affects the whole app until
            // OnDisappearing changes it.
            if (Device.RuntimePlatform != Device.Android) return;
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific
                .Application.UseWindowSoftInputModeAdjust(
                Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(),
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform != Device.Android) return;
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific
                .Application.UseWindowSoftInputModeAdjust(
                Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(),
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Pan);
        }

        /// <summary>
        /// Pops this page off the navigation stack.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true when CompletedInternalBack is set consumes the press and keeps the
            // page, while otherwise the base handler runs.
            hybridJobLogListWebView.TryGoBack();
            if (hybridJobLogListWebView.CompletedInternalBack)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
