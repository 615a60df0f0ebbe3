/*
 * Xamarin.Forms page with build-time compiled XAML, typed to its view model through BaseAppPage,
 * that blanks the model's page title whenever it leaves the screen.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Hours
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BudgetedHourDetailsPage : BaseAppPage<IBudgetedHourDetailsPageViewModel>
	{
		public BudgetedHourDetailsPage ()
		{
            InitializeComponent();
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs after the base handler, so the title stays empty until something sets it again.
            Model.PageTitle = string.Empty;
        }
    }
}
