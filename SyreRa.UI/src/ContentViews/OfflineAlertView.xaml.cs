using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// The view that pages show in place of their content when the app is offline or the site is
    /// under maintenance: the icon, header and description of AppOfflineAlertView, laid out.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflineAlertView : AppOfflineAlertView
    {
        /// <summary>
        /// Builds the layout and binds it to this view's own properties, so the view's
        /// BindingContext still comes from its parent.
        /// </summary>
        public OfflineAlertView()
        {
            InitializeComponent();
            Content.BindingContext = this;
        }
    }
}
