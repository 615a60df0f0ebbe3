/*
 * Defines a Xamarin.Forms page whose XAML is compiled at build time, and passes
 * INewMediaLabelsPageViewModel to its base page.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewMediaLabelsPage : BaseAppPage<INewMediaLabelsPageViewModel>
    {
        public NewMediaLabelsPage()
        {
            // Builds the elements declared in the XAML, so named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
