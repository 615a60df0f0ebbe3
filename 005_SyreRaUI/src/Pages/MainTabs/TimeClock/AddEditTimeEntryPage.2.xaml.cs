using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditTimeEntryPage : BaseAppPage<IAddEditTimeEntryPageViewModel>
    {
    }
}
