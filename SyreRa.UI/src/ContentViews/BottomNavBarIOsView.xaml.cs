using SyreRa.Components.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Core.Entities;
using FFImageLoading.Forms;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class BottomNavBarIOsView : ContentView
    {

        #region Private Methods

        #endregion

        #region Public Methods
        #endregion

        #region Handle Event Methods

        #endregion
    }
}
