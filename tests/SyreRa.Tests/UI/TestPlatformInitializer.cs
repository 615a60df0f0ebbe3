using Autofac;
using SyreRa.Core.Entities.Interfaces.Initializers;

namespace SyreRa.Tests.UI
{
    /// <summary>
    /// The platform part of the container, as the Android head registers it, with the device
    /// services in test form.
    /// </summary>
    public class TestPlatformInitializer : IPlatformInitializer
    {
        public void InitializePlatform(ContainerBuilder builder)
        {
        }
    }
}
