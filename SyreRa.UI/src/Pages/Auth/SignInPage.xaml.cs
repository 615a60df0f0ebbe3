/*
 * Sign-in page: the keyboard's return key moves from the email field to the password field, then
 * runs the view model's sign-in command. When the app resumes, the model's load command runs if it
 * can execute. The sleep and start callbacks do nothing.
 */
using System.Threading.Tasks;

using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class SignInPage : BaseAppPage<ISignInPageViewModel>, IAppStateAware
    {
        public SignInPage()
        {
            InitializeComponent();

            this.EmailEntry.Completed += (s, e) => { this.PasswordEntry.Focus(); };

            this.PasswordEntry.Completed += (s, e) => { this.Model.SignIn.Execute(null); };

            // When the environment selector constant is false, the page keeps its default
            // navigation bar and back-button title.
            if (!ClientConstants.IsEnvironmentSelectorVisible)
                return;

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        public async Task OnResumeApplicationAsync()
        {
            this.ExecuteModelLoad();
            await Task.CompletedTask;
        }

        private void ExecuteModelLoad()
        {
            // Load runs only when its CanExecute allows it.
            if (this.Model.Load.CanExecute(null))
                this.Model.Load.Execute(null);
        }

        public async Task OnSleepApplicationAsync()
        {
            await Task.CompletedTask;
        }

        public async Task OnStartApplicationAsync()
        {
            await Task.CompletedTask;
        }

        public Task OnApplicationSleepAsync() => Task.CompletedTask;
    }
}
