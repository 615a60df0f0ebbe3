using SyreRa.Components.Buttons;
using Xamarin.Forms;
using SyreRa.Core.Entities;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class BottomNavBarAndroidView : ContentView
    {
        #region Private Methods
        #endregion

        #region Public Methods
        #endregion

        #region Handle Event Methods

        #endregion
    }
}
