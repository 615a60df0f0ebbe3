/*
 * Builds a Xamarin.Forms page for a spec-and-selections view model, and each time it appears,
 * shows the model's title and subtitle in a custom navigation bar title view.
 */
using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecAndSelectionsPage : BaseAppPage<ISpecAndSelectionsPageViewModel>
    {
        public SpecAndSelectionsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Built anew on every appearance, so title changes made in the model since the last
            // visit show up; Model must already be set here.
            var titleView = new SyreRaTitleView() { Title = Model.PageTitle, SubTitle = Model.PageSubTitle };
            NavigationPage.SetTitleView(this, titleView);
        }
    }
}
