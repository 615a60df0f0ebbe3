/*
 * Declares a XAML page whose base class takes IDefaultOneRowDisplayListPageViewModel as its type
 * argument, with no logic beyond building its markup.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.Entities.Interfaces.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowDisplayListPage : BaseAppPage<IDefaultOneRowDisplayListPageViewModel>
    {
        public DefaultOneRowDisplayListPage()
        {
            // Creates the controls declared in the page's XAML; none of them can be accessed
            // before this call.
            InitializeComponent();
        }
    }
}
