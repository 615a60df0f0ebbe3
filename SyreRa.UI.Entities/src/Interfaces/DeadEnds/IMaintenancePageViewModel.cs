/*
 * Supplies read-only message text, an icon source and environment-selector visibility for a
 * maintenance page, plus a command back to sign-in.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface IMaintenancePageViewModel : INavigatingViewModel
    {
        bool IsEnvironmentSelectorVisible { get; }
        string Message { get; }
        string ImageIcon { get; }

        ICommand NavigateToSignInPage { get; }
    }
}
