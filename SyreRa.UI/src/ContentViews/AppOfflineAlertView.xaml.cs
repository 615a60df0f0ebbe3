using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class AppOfflineAlertView : ContentView
    {
        #region Public Properties

        /// <summary>
        /// The icon shown above the header.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(AppOfflineAlertView), string.Empty);

        /// <summary>
        /// The header text of the alert.
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(AppOfflineAlertView), string.Empty);

        /// <summary>
        /// The description text of the alert.
        /// </summary>
        public static readonly BindableProperty DescriptionTextProperty =
            BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(AppOfflineAlertView), string.Empty);

        /// <summary>
        /// Gets or sets the icon shown above the header.
        /// </summary>
        public string IconSource { get => (string)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }

        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }

        /// <summary>
        /// Gets or sets the description text.
        /// </summary>
        public string DescriptionText { get => (string)GetValue(DescriptionTextProperty); set => SetValue(DescriptionTextProperty, value); }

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
