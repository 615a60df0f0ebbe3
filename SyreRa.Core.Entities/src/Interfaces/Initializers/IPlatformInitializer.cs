using Autofac;

namespace SyreRa.Core.Entities.Interfaces.Initializers
{
    /// <summary>
    /// Platform initializer.
    /// </summary>
    public interface IPlatformInitializer
    {
        /// <summary>
        /// Initializes the platform.
        /// </summary>
        /// <param name="builder">Builder.</param>
        void InitializePlatform(ContainerBuilder builder);
    }
}
