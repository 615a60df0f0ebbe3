/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Pills
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncEntryDisplay : Xamarin.Forms.ContentView
    {
        public SyncEntryDisplay()
        {
            // Builds the XAML-declared elements; named children stay unset until this runs.
            InitializeComponent();
        }
    }
}
