// Stand-in for Xamarin.Forms.Forms (Xamarin.Forms.Platform.Android): starts Xamarin.Forms on Android.
using System.Threading;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Installs the Android platform under Xamarin.Forms.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// Whether <see cref="Init"/> has run.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The activity given to <see cref="Init"/>: the context the renderers are created in.
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Installs the platform services (main thread, timers, font sizes, hashing, streams, native
        /// sizes …), the device's screen and idiom, and the system styles, so that Application,
        /// pages and XAML run, and registers the renderers that the loaded assemblies export. Called
        /// from the activity's OnCreate; the calling thread becomes the main thread (it gets the
        /// main looper's synchronization context unless it has one).
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            if (SynchronizationContext.Current == null)
            {
                SynchronizationContext.SetSynchronizationContext(Looper.MainLooper.SynchronizationContext);
            }

            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity.Resources.DisplayMetrics);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Context = activity;
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}
