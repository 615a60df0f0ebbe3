/*
 * Page that hosts a hybrid photo-uploader web view; the hardware back button first steps back
 * inside the web view and leaves the page only when the web view reports no internal back step.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoUploaderPage : BaseAppPage<IPhotoUploaderWebViewPageViewModel>
    {
        public PhotoUploaderPage(ParentPageKey key)
        {
            SetPageKey(key);
            InitializeComponent();
        }

        /// <summary>
        /// Event-handler signature, so async void; pops this page off the navigation stack.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridPhotoUploaderWebView.TryGoBack();

            // Returning true consumes the press, keeping this page open.
            if(hybridPhotoUploaderWebView.CompletedInternalBack)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
