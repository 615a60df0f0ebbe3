/*
 * Adds the Android implementations of platform services to the Autofac container builder after the
 * base platform registrations, then initializes the custom renderers. Most services are registered
 * as single instances, so every resolve of their interface returns the same object.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Autofac;
using FFImageLoading;
using SyreRa.Android.Interfaces;
using SyreRa.Android.Platform;
using SyreRa.Components.Android;
using SyreRa.Components.Android.Interfaces;
using SyreRa.Components.Android.Renderers.Web;
using SyreRa.Core.Android.Initialization;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.Android.Initializers
{
    public class PlatformInitializer : CorePlatformInitializer
    {
        public override void InitializePlatform(ContainerBuilder builder)
        {
            // Base registrations run first. For a service registered in both places, Autofac uses
            // the later registration made here as the default.
            base.InitializePlatform(builder);

            // Existing library singletons are registered as instances, so the container hands out
            // those same objects.
            builder.RegisterInstance(ImageService.Instance).SingleInstance();
            builder.RegisterInstance(UserDialogs.Instance).SingleInstance();
            builder.RegisterType<BackButtonNotificationController>().As<IBackButtonNotificationController>().SingleInstance();
            // Without SingleInstance, Autofac creates a new LauncherShortcut on each resolve.
            builder.RegisterType<LauncherShortcut>().As<ILauncherShortcut>();

            // One instance under both interfaces, so the activity result reaches the caller that
            // started the recording.
            builder.RegisterType<SpeechRecognitionService>().As<ISpeechRecognitionServiceBase>().As<ISpeechRecognitionService>().SingleInstance();
            builder.RegisterType<ToastHelper>().As<IToastHelper>().SingleInstance();
            builder.RegisterType<WebViewPickerControl>().As<IWebViewPickerControl>().SingleInstance();

            // A single MediaServiceHelper object is registered under both interfaces. Activity
            // results delivered through IMediaServiceAndroid.HandleResult therefore reach the same
            // object that IMediaServiceHelper callers use.
            var mediaService = new MediaServiceHelper();
            builder.RegisterInstance(mediaService).As<IMediaServiceAndroid>();
            builder.RegisterInstance(mediaService).As<IMediaServiceHelper>();
            builder.RegisterType<ShareFileService>().As<IShareFileService>().SingleInstance();
            builder.RegisterType<FileDownloadService>().As<IFileDownloadService>().SingleInstance();
            builder.RegisterType<CustomAlertHelper>().As<ICustomAlertHelper>().SingleInstance();

            builder.RegisterType<NotificationHelper>().As<INotificationHelper>().SingleInstance();

            RendererInitializer.Init();
        }
    }
}
