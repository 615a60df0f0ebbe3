using SyreRa.Components.Helpers;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
    /// <summary>
    /// Budget Details Content Page Behind
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetDetailsPage : BaseAppPage<IBudgetDetailsPageViewModel>
    {
    }
}
