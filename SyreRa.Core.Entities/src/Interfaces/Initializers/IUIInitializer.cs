using Autofac;

namespace SyreRa.Core.Entities.Interfaces.Initializers
{
    /// <summary>
    /// Initializes all the UI elements
    /// </summary>
    public interface IUIInitializer
    {
        /// <summary>
        /// Registers UI implementations before the container is built.
        /// </summary>
        void InitializeUIImplementations(ContainerBuilder builder);

        /// <summary>
        /// Runs only after the container is built, because it resolves from the container.
        /// </summary>
        void RegisterElements(IContainer container);
    }
}
