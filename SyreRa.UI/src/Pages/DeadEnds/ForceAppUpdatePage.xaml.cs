/*
 * A Xamarin.Forms page tied to the app lifecycle: on resume it reruns its view model's Load
 * command, and it does nothing on sleep or start.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForceAppUpdatePage : BaseAppPage<IForceAppUpdatePageViewModel>, IAppStateAware
    {
        public ForceAppUpdatePage()
        {
            InitializeComponent();
            // The early return keeps the default navigation bar and back title unless the
            // environment selector is visible.
            if (!ClientConstants.IsEnvironmentSelectorVisible)
            {
                return;
            }

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        public async Task OnResumeApplicationAsync()
        {
            // Execute runs only when CanExecute allows it, so a disabled Load command is skipped
            // on resume.
            if (Model.Load.CanExecute(null))
            {
                Model.Load.Execute(null);
            }

            await Task.CompletedTask;
        }

        public async Task OnSleepApplicationAsync()
        {
            await Task.CompletedTask;
        }

        public async Task OnStartApplicationAsync()
        {
            await Task.CompletedTask;
        }
    }
}
