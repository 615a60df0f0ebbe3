/*
 * Extends ICommand with a way to tell bound controls to query CanExecute again.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Common
{
    public interface IBaseCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
