/*
 * Code-behind for a compiled XAML page whose base page is typed to the multi-selectable items list
 * view model interface.
 */
using SyreRa.UI.Pages.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowMultiSelectableItemsListPage : BaseAppPage<Entities.Interfaces.Shared.IDefaultOneRowMultiSelectableItemsListPageViewModel>
    {
        public DefaultOneRowMultiSelectableItemsListPage()
        {
            // Builds the controls declared in the page's XAML; they are not available until this
            // runs.
            InitializeComponent();
        }
    }
}
