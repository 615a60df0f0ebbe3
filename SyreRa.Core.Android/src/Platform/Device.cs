using System;
using System.Globalization;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using Java.Util;
using Debug = System.Diagnostics.Debug;
using Environment = Android.OS.Environment;
using Object = Java.Lang.Object;
using Xamarin.Forms;
using Xamarin.Essentials;
using Uri = System.Uri;
using Application = Android.App.Application;

namespace SyreRa.Core.Android.Platform
{
    public class Device : IDevice
    {
        const string DefaultValueForBrokenDeviceSerials = "9774d56d682e549c";
        /// <summary>
        /// Read from Application.Context on every access rather than captured once.
        /// </summary>
        private static Context Context => Application.Context;

        /// <summary>
        /// Null until the first DeviceId read on API 26 or later.
        /// </summary>
        string _deviceId;

        /// <summary>
        /// Computed on each read through GetDeviceId, which caches only on API 26 and later.
        /// </summary>
        public string DeviceId => GetDeviceId();

        public int OSType => (int) DeviceOSType.Android;

        public string StoreUrl => "https://play.google.com/store/apps/details?id=com.syrera.htmlapp";

        public void ClearCookies()
        {
            CookieManager.Instance.RemoveAllCookies(null);
        }

        public int GetCurrentAppVersionCode()
        {
            // Flags 0 requests the basic package info for this app's own package.
            var info = Context.PackageManager.GetPackageInfo(Context.PackageName, 0);
            return info.VersionCode;
        }

        public string GetCurrentAppVersionString()
        {
            var info = Context.PackageManager.GetPackageInfo(Context.PackageName, 0);
            return info.VersionName;
        }

        public CultureInfo GetCurrentCulture()
        {
            var androidCulture = Locale.Default;
            // Android prints a locale such as in_ID with an underscore; the replacement gives
            // in-ID, which the mapping then turns into id-ID for CultureInfo.
            var languageTag = AndroidToDotNetLanguage(androidCulture.ToString().Replace("_", "-"));
            CultureInfo newCulture;
            try
            {
                newCulture = new CultureInfo(languageTag);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    // The second attempt keeps only the language code of the tag, with gsw
                    // remapped to de-CH.
                    var fallbackLanguageTag = ToDotNetFallbackLanguage(new PlatformCulture(languageTag));

                    newCulture = new CultureInfo(fallbackLanguageTag);
                }
                catch (CultureNotFoundException)
                {
                    // Last resort, so the method returns a culture instead of throwing.
                    newCulture = new CultureInfo("en");
                }
            }

            return newCulture;
        }

        public DeviceSizeType GetDeviceSize()
        {
            var metrics = Resources.System.DisplayMetrics;

            // Pixels divided by horizontal dots per inch give the width in inches; for example,
            // 1080 px at 420 dpi is about 2.57 in, which is Medium.
            var physicalWidth = metrics.WidthPixels / metrics.Xdpi;

            // Bounds are inclusive: exactly 2.43 in is Small and exactly 5 in is Medium.
            if (physicalWidth <= 2.43)
            {
                return DeviceSizeType.Small;
            }
            else
            {
                return physicalWidth <= 5 ? DeviceSizeType.Medium : DeviceSizeType.Large;
            }
        }

        public void InvokeOnMainThread(Action a)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(a);
        }

        public void NavigateToPhoneAppSettings()
        {
	        var context = Application.Context;
	        var settingsIntent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", global::Android.Net.Uri.FromParts("package", context.PackageName, null));
	        // Needed because the intent is started from the application context rather than from
	        // an activity.
	        settingsIntent.AddFlags(ActivityFlags.NewTask);
	        
	        // Posting to the main looper lets callers on any thread use this, with StartActivity
	        // running later on the UI thread.
	        using var handler = new Handler(Looper.MainLooper);
	        handler.Post(() => context.StartActivity(settingsIntent));
        }

        public void OpenUri(Uri uri)
        {
	        Launcher.OpenAsync(uri);
        }

        public void SetCurrentCulture(CultureInfo cultureInfo)
        {
            // Only the calling thread changes; other threads keep their own cultures.
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        private string AndroidToDotNetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            // Tags with no case below are returned unchanged.
            switch (androidLanguage)
            {
                case "in-ID":
                    netLanguage = "id-ID"; // "in-ID" -> "id-ID"
                    break;

                case "gsw-CH":
                    netLanguage = "de-CH"; // "gsw-CH" -> "de-CH"
                    break;

                case "zh-Hans":
                    netLanguage = "zs"; // "zh-Hans" -> "zs"
                    break;

                case "zh-Hant":
                    netLanguage = "zh"; // "zh-Hant" -> "zh"
                    break;

                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms"; // "ms-XY" -> "ms"
                    break;
            }
            return netLanguage;
        }

        private string GetDeviceId()
        {
            // Below API 26 the build serial is returned on every call and _deviceId is not used.
            if ((int) Build.VERSION.SdkInt < 26)
            {
                return Build.Serial;
            }
            else
            {
                // A cached non-blank id is returned at once, keeping the value stable for this
                // instance.
                if (!_deviceId.IsBlank()) return _deviceId;

                var context = Context;
                var androidId = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
                // A missing Android id, or one equal to DefaultValueForBrokenDeviceSerials, is
                // replaced by a random GUID with dashes removed (32 hex characters), so a new
                // Device instance gets a different id.
                if (DefaultValueForBrokenDeviceSerials.Equals(androidId) || androidId == null)
                    androidId = Guid.NewGuid().ToString().Replace("-", string.Empty);

                // The stored id is the source id wrapped in a fixed prefix and suffix.
                _deviceId = "coco" + androidId + "342";
                return _deviceId;
            }
        }

        private string ToDotNetFallbackLanguage(PlatformCulture platCulture)
        {
            // Language codes other than gsw are returned as they are.
            var netLanguage = platCulture.LanguageCode;
            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; // equivalent to German (Switzerland) for .NET
                    break;
            }
            return netLanguage;
        }

        public void Vibrate(TimeSpan? vibrationSpan = null)
        {
	        try
	        {
		        // A null span means no vibration at all, not a default duration.
		        if (vibrationSpan == null) return;

		        // Any exception raised here is swallowed, so callers never see a vibration
		        // failure.
		        Vibration.Vibrate(vibrationSpan.Value);
	        }
	        catch (System.Exception)
	        {
		        // ignored
	        }
        }
    }
}
