using SyreRa.UI.Converters;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class HeaderWithCloseButtonAndTitleView : ContentView
    {
        #region Public Properties


        #endregion

        #region Private Properties

        #endregion

        #region Variables

        #endregion

        #region Constructors

        #endregion

        #region Public Methods

        #endregion

        #region Private Methods

        #endregion
    }
}
