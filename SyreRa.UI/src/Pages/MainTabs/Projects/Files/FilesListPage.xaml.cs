/*
 * Page that pops itself off the navigation stack from an event handler and offers the hardware
 * back button to its hybrid web view before the default handling.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Files
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilesListPage : BaseAppPage<IFilesListPageViewModel>
    {
        public FilesListPage()
		{
            InitializeComponent();
        }

        async void NavigateBack(object sender, System.EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridFilesListWebView.TryGoBack();

            // The flag is read only after TryGoBack; returning true consumes the press and keeps
            // the page, otherwise the base handler runs.
            if (hybridFilesListWebView.CompletedInternalBack)
            {
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
