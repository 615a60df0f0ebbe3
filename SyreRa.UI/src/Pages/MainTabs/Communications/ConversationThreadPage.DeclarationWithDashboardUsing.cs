using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.DashboardTab;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {
    }
}
