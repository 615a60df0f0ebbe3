/*
 * Broadcasts orientation messages through MessagingCenter when shown and hidden, and blocks the
 * hardware back button while the view model is in VR mode.
 */
using System;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoDisplayPage : BaseAppPage<IPhotoDisplayPageViewModel>
    {
        public PhotoDisplayPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Send(this, "allowLandscapePortrait");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Send(this, "preventLandscape");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page stays open in VR mode.
            if (Model.IsOnVRMode)
                return Model.IsOnVRMode;

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Pops this page off the navigation stack; async void fits the event-handler signature.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }
    }
}
