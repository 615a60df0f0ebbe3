/*
 * Shows a project's details page whose hardware back press first tries to go back inside the
 * embedded hybrid web view, falling back to normal page navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects {
    using ViewModelEntity = Entities.Interfaces.MainTabs.Projects.ISingleProjectDetailsPageViewModel;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleProjectDetailsPage : BaseAppPage<ViewModelEntity> {
        #region  Setup / Teardown

        public SingleProjectDetailsPage() {
            InitializeComponent();
        }

        #endregion
        #region  Lifecycle Overrides

        protected override bool OnBackButtonPressed() {
            hybridWebView.TryGoBack();
            // Checked after TryGoBack; returning true consumes the press so the page stays open
            // while the web view steps back.
            if (hybridWebView.CompletedInternalBack) {
                return true;
            } else
                return base.OnBackButtonPressed();
        }

        #endregion
    }
}
