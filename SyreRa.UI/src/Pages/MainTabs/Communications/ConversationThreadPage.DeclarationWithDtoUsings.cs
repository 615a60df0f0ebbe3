using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.DTOs.JobPackage.ChecklistDesign;
using SyreRa.UI.Entities.DTOs.JobPackage;
using SyreRa.UI.Entities.DTOs;
using SyreRa.UI.Entities.Enumerations;
using SyreRa.UI.Entities.Constants;
using SyreRa.Components.Media;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using SyreRa.Components.Image;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {
    }
}
