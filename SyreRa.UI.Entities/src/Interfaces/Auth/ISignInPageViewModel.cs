/*
 * Declares what a sign-in page view model exposes for binding: email and password text it reads
 * and writes, read-only flags for signing in, password visibility, the reset screen and the
 * environment selector, and the commands a view invokes.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Auth
{
    public interface ISignInPageViewModel : INavigatingViewModel
    {
        string EmailAddress { get; set; }
        bool IsSigningIn { get; }
        bool IsEnvironmentSelectorVisible { get; }
        string Password { get; set; }
        ICommand ResetPassword { get; }
        bool ShowPassword { get; }
        bool ShowResetScreen { get; }
        ICommand SignIn { get; }
        ICommand SwitchScreenContext { get; }
        ICommand TogglePassword { get; }
    }
}
