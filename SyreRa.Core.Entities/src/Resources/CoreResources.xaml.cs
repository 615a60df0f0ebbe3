/*
 * Code-behind for a XAML resource dictionary that is compiled ahead of time; the constructor loads
 * its entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Core.Entities.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoreResources : ResourceDictionary
    {
        public CoreResources()
        {
            InitializeComponent();
        }
    }
}
