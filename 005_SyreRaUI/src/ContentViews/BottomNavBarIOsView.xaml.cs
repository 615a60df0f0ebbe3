using SyreRa.Components.Buttons;
using SyreRa.Components.Content;
using SyreRa.Components.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.ViewModels;
using SyreRa.Core.Entities;
using FFImageLoading.Forms;
using Syncfusion.XForms.BadgeView;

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
