/*
 * A Syncfusion tab item whose content is declared in its paired XAML, compiled at build time.
 */
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.SyncFusionControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultSfTabItem : SfTabItem
    {
        public DefaultSfTabItem()
        {
            // Loads the XAML-declared content; without this call the tab item has none of it.
            InitializeComponent();
        }
    }
}
