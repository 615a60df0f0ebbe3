/*
 * Gives the budgeted hours page a navigation title view showing a translated "Hours" title and the
 * view model's subtitle, and clears that subtitle when the page disappears.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Hours
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetedHoursPage : BaseAppPage<IBudgetedHoursPageViewModel>
    {
        public BudgetedHoursPage()
        {
            InitializeComponent();
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Built on each appearance, so it picks up the subtitle the model holds at that
            // moment.
            var titleView = new SyreRaTitleView
            {
                Title = TranslateExtension.GetValue("Hours", false, false), SubTitle = Model.PageSubTitle
            };
            NavigationPage.SetTitleView(this, titleView);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Reset so a later appearance shows no stale subtitle.
            Model.PageSubTitle = string.Empty;
        }
    }
}
