/*
 * Code-behind for a XAML page typed to a support view model through its generic base page.
 */
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseAppPage<ISupportPageViewModel>
    {
        public SupportPage()
        {
            // Builds the controls from the compiled markup.
            InitializeComponent ();         
        }
    }
}
