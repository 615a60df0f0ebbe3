/*
 * Code-behind for a compiled XAML page that loads its markup and keeps the navigation bar visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileDisplayWebViewPage {

        public FileDisplayWebViewPage() {
            InitializeComponent();

            // Takes effect only while the page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, true);
        }
    }
}
