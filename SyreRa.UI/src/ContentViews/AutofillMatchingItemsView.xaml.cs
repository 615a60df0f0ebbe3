using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class AutofillMatchingItemsView : ContentView
    {
        #region Handle Event Methods
        #endregion

        #region Private Methods
        #endregion
    }
}
