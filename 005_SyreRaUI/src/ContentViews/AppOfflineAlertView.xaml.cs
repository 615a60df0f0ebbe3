using SyreRa.Common.Entities;
using SyreRa.Common.Services;
using SyreRa.Core.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class AppOfflineAlertView : ContentView
    {
        #region Public Properties

        #endregion

        #region Internal Properties

        #endregion

        #region Private Properties

        #endregion

        #region Variables

        #endregion

        #region Constructors

        #endregion

        #region Public Methods
        
        #endregion

        #region IoC Methods

        #endregion

        #region Handle Event Methods
        
        #endregion

        #region Handle State Changes

        #endregion

        #region Private Methods

        #endregion
    }
}
