/*
 * Details page for a selection option, typed to its view model, which replaces the navigation bar
 * title with a custom title view built from the model's title and subtitle each time the page
 * appears.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionOptionDetailsPage : BaseAppPage<ISelectionOptionDetailsPageViewModel>
    {
        public SelectionOptionDetailsPage() : base()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebuilt on every appearance, so the header picks up the model's current PageTitle
            // and PageSubTitle.
            var toolbar = new Components.Toolbar.SyreRaTitleView
            {
                Title = Model.PageTitle,
                SubTitle = Model.PageSubTitle
            };

            NavigationPage.SetTitleView(this, toolbar);
        }
    }
}
