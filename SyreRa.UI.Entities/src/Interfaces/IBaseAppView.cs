/*
 * Describes a page that exposes appearing and disappearing commands, its view model and a dispose
 * hook. The generic form gives Model a concrete view model type.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces
{
    public interface IBaseAppView
    {
        // Page events
        ICommand AppearingCommand { get; set; }
        ICommand DisappearingCommand { get; set; }

        // Model
        object Model { get; }

        void DisposePage();
    }

    public interface IBaseAppView<T> : IBaseAppView
        where T : class, INavigatingViewModel
    {
        /// <summary>
        /// Hides the object-typed base Model with the typed view model; T must be a class that
        /// implements INavigatingViewModel.
        /// </summary>
        T Model { get; }
    }
}
