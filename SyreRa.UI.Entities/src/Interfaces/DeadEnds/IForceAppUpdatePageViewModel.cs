/*
 * Exposes commands to open the store or sign out, plus a flag for showing the environment
 * selector.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface IForceAppUpdatePageViewModel : INavigatingViewModel
    {
        bool IsEnvironmentSelectorVisible { get; }

        ICommand OpenStore { get; }

        ICommand SignOut { get; }
    }
}
