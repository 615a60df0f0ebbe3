/*
 * Code-behind for a Xamarin.Forms page whose base class is typed to INewPhotosListPageViewModel;
 * its XAML is compiled at build time.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Photos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPhotosListPage : BaseAppPage<INewPhotosListPageViewModel>
    {
        public NewPhotosListPage()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
