/*
 * A sign-in retry screen with no navigation bar that, when the application resumes, runs its view
 * model's Retry command if allowed; start and sleep notifications do nothing.
 */
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.Auth;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetrySignInPage : BaseAppPage<IRetrySignInPageViewModel>, IAppStateAware
    {
        public RetrySignInPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Pages pushed above this one show no text beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        public Task OnResumeApplicationAsync()
        {
            // Checking CanExecute first keeps a resume from firing Retry while the command reports
            // it cannot run.
            if (Model.Retry.CanExecute(null))
                Model.Retry.Execute(null);
            return Task.CompletedTask;
        }

        public Task OnStartApplicationAsync()
        {
            return Task.CompletedTask;
        }

        public Task OnSleepApplicationAsync()
        {
            return Task.CompletedTask;
        }
    }
}
