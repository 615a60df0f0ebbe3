/*
 * Code-behind for a compiled XAML page typed by its view model interface; construction only loads
 * the markup.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.MoveComment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoveCommentTopicPage : BaseAppPage<IMoveCommentTopicPageViewModel>
    {
        public MoveCommentTopicPage()
        {
            // Builds the XAML-declared elements, so named controls exist only after this call.
            InitializeComponent();
        }
    }
}
