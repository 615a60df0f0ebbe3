using SyreRa.Components.Buttons;
using SyreRa.Components.Content;
using SyreRa.Components.Popups;
using Xamarin.Forms;
using SyreRa.Components.ViewModels;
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
