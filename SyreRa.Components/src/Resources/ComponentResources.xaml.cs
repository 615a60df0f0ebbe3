/*
 * Resource dictionary filled from its paired XAML markup, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComponentResources : ResourceDictionary
    {
        public ComponentResources()
        {
            // Loads the XAML-defined entries into this dictionary.
            this.InitializeComponent();
        }
    }
}
