/*
 * Shows a project info page that offers the back button to the hybrid web view first, and uses the
 * default back handling only when that view reports no internal back step.
 */
namespace SyreRa.UI.Pages.MainTabs.Projects
{
    using ContentViews;
    using Entities.Interfaces.MainTabs.Projects;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectInfoPage : BaseAppPage<IProjectInfoPageViewModel>
    {
        public ProjectInfoPage()
        {
            this.InitializeComponent();
        }

        private async void NavigateBack(object sender, System.EventArgs args) =>
            await this.Navigation.PopAsync();

        protected override bool OnBackButtonPressed()
        {
            this.hybridProjectInfoWebView.TryGoBack();
            // Read after TryGoBack so it reflects that attempt; returning true keeps this page
            // open.
            if (this.hybridProjectInfoWebView.CompletedInternalBack)
                return true;

            return base.OnBackButtonPressed();
        }
    }
}
