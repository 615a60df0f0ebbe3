/*
 * Code-behind for a compiled XAML page, typed by its base class with the
 * IContactFilterPageViewModel interface.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactFilterPage : BaseAppPage<IContactFilterPageViewModel>
    {
        public ContactFilterPage()
        {
            // Builds the controls declared in this page's XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}
