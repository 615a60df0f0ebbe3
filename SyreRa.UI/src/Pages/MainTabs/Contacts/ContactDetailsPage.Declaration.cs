using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : BaseAppPage<IContactDetailsPageViewModel>
    {
    }
}
