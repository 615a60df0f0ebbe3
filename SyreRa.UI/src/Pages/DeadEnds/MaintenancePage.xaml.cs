/*
 * A maintenance dead-end page that runs its view model's Retry command, when one is set, each time
 * the app resumes; start and sleep notifications do nothing.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MaintenancePage : BaseAppPage<IMaintenancePageViewModel>, IAppStateAware
  {
    public MaintenancePage()
    {
      InitializeComponent();
      // Hiding the navigation bar and clearing the back-button title happen only when the
      // environment selector is visible; otherwise the page keeps the defaults.
      if (!ClientConstants.IsEnvironmentSelectorVisible) return;
      NavigationPage.SetHasNavigationBar(this, false);
      NavigationPage.SetBackButtonTitle(this, string.Empty);
    }

    public Task OnResumeApplicationAsync()
    {
      Model.Retry?.Execute(null);
      return Task.CompletedTask;
    }

    public Task OnStartApplicationAsync() => Task.CompletedTask;

    public Task OnSleepApplicationAsync() => Task.CompletedTask;
  }
}
