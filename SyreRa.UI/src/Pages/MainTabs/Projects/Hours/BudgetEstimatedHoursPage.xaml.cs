using SyreRa.Components.Toolbar;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Hours;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BudgetEstimatedHoursPage : BaseAppPage<IBudgetEstimatedHoursPageViewModel>
{
    public BudgetEstimatedHoursPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        //Make sure that the bar's title style is one that is expected and also add in any subtitle that exists
        SyreRaTitleView titleView = new()
        {
            Title = this.Model.PageTitle,
            SubTitle = this.Model.PageSubTitle
        };

        // The title view is rebuilt on every appearance, so it picks up whatever title and
        // subtitle the model holds at that moment.
        NavigationPage.SetTitleView(this, titleView);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        //If the page is disappearing make sure to clear out the title and subtitle
        Model.PageTitle = string.Empty;
        // Clearing both values means a later page that shares this model starts without stale
        // text.
        Model.PageSubTitle = string.Empty;
    }
}
