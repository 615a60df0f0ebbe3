using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class BottomNavBarView : ContentView
    {
        #region Public Properties

        #endregion
        
        #region Public Methods
        #endregion
        
        #region Handle Event Methods
        #endregion
        
        #region Private methods
        #endregion

    }
}
