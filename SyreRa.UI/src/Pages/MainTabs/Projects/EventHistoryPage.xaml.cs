/*
 * Code-behind for a XAML page, compiled at build time, whose base page is typed to
 * IEventHistoryPageViewModel.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventHistoryPage : BaseAppPage<IEventHistoryPageViewModel>
    {
        public EventHistoryPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
