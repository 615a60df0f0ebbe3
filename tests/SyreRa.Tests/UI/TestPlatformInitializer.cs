using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using FFImageLoading;
using SyreRa.Core.Entities.Interfaces.Initializers;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Tests.Core;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.Tests.UI
{
    /// <summary>
    /// The platform part of the container that the view models ask for, as the Android head
    /// registers it: image loading and dialogs from their libraries, the device and the network
    /// handler in test form, and the device services (toasts, alerts, downloads, media, sharing)
    /// (and the clipboard and launcher shortcuts) as services that do nothing, since opening a page uses none of them.
    /// </summary>
    public class TestPlatformInitializer : IPlatformInitializer
    {
        public void InitializePlatform(ContainerBuilder builder)
        {
            builder.RegisterInstance(ImageService.Instance).As<IImageService>().SingleInstance();
            builder.RegisterInstance(UserDialogs.Instance).As<IUserDialogs>().SingleInstance();
            builder.RegisterType<TestDevice>().As<IDevice>().SingleInstance();
            builder.RegisterInstance(new TestNativeHandler()).As<INativeHandler>();
            RegisterInert<IToastHelper>(builder);
            RegisterInert<ICustomAlertHelper>(builder);
            RegisterInert<IFileDownloadService>(builder);
            RegisterInert<IMediaServiceHelper>(builder);
            RegisterInert<IShareFileService>(builder);
            RegisterInert<IClipboardHelper>(builder);
            RegisterInert<ILauncherShortcut>(builder);
        }

        private static void RegisterInert<T>(ContainerBuilder builder) where T : class
        {
            builder.RegisterInstance(DispatchProxy.Create<T, InertService>()).As<T>();
        }

        private sealed class TestNativeHandler : INativeHandler
        {
            public HttpMessageHandler MessageHandler { get; } = new HttpClientHandler();
        }
    }

    /// <summary>
    /// A service that does nothing: every call returns the default of its type, and a task
    /// returns at once with that default.
    /// </summary>
    public class InertService : DispatchProxy
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Type returnType = targetMethod.ReturnType;

            if (returnType == typeof(Task))
                return Task.CompletedTask;

            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                Type resultType = returnType.GetGenericArguments()[0];
                object result = resultType.IsValueType ? Activator.CreateInstance(resultType) : null;
                return typeof(Task).GetMethods().First(m => m.Name == nameof(Task.FromResult)).MakeGenericMethod(resultType).Invoke(null, new[] { result });
            }

            return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
        }
    }
}
