/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML, its view model type fixed by
 * the generic base page.
 */
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeClockEntriesFilterPage : BaseAppPage<ITimeClockEntriesFilterPageViewModel>
    {
        public TimeClockEntriesFilterPage() : base()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
