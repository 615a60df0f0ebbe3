using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentVisibilityPage :
        BaseAppPage<ICommentVisibilityPageViewModel>
    {
    }
}
