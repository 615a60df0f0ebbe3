/*
 * Builds a page from compiled XAML and hides its navigation bar.
 */
using SyreRa.UI.Entities.Interfaces.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedSplashScreen
    {
        public ExtendedSplashScreen()
        {
            InitializeComponent();
            // Takes effect only while this page is hosted in a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
