/*
 * Displays a page with no navigation bar that sends a message allowing landscape while it is
 * visible and one preventing landscape when it goes away. Its button resolves a navigation helper
 * from the shared container and pops the page on the main thread.
 */
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ImagesCarouselPage : ContentPage
    {
        public ImagesCarouselPage()
        {
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Paired with the message in OnDisappearing, so leaving the page sends the opposite
            // setting.
            MessagingCenter.Send(this, "allowLandscapePortrait");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
            MessagingCenter.Send(this, "preventLandscape");
        }
        
        private void Button_OnClicked(object sender, System.EventArgs e)
        {
            // Resolved on each click, so the container must already be built when the button is
            // pressed.
            var navigation = CoreInitializer.Container.Resolve<INavigationHelper>();
            
            Device.BeginInvokeOnMainThread(() =>
            {
                navigation.PopAsync(Navigation, true);
            });
        }
    }
}
