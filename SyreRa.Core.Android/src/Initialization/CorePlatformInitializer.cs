/*
 * Registers the Android clipboard, device and native HTTP handler implementations in an Autofac
 * container builder, each as one shared instance per container.
 */
using Autofac;
using SyreRa.Core.Android.Platform;
using SyreRa.Core.Entities.Interfaces.Initializers;
using SyreRa.Core.Entities.Interfaces.Platform;

namespace SyreRa.Core.Android.Initialization
{
    public class CorePlatformInitializer : IPlatformInitializer
    {
        /// <summary>
        /// Virtual so a subclass can add registrations; in Autofac a later registration for the
        /// same interface becomes its default.
        /// </summary>
        public virtual void InitializePlatform(ContainerBuilder builder)
        {
            builder.RegisterType<ClipboardHelper>().As<IClipboardHelper>().SingleInstance();
            builder.RegisterType<Device>().As<IDevice>().SingleInstance();
            builder.RegisterType<NativeHandler>().As<INativeHandler>().SingleInstance();
        }
    }
}
