/*
 * Xamarin.Forms page code-behind whose compiled XAML layout binds through its generic base to the
 * communications view-model interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationsPage : BaseAppPage<ICommunicationsPageViewModel>
    {
        public CommunicationsPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
