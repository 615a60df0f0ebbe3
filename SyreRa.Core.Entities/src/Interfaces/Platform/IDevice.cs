using SyreRa.Core.Entities.Enums;

using System;
using System.Globalization;

namespace SyreRa.Core.Entities.Interfaces.Platform
{
    /// <summary>
    /// Represents the device implementation.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        string DeviceId { get; }

        /// <summary>
        /// Gets the type of the OS.
        /// </summary>
        /// <value>The type of the os.</value>
        int OSType { get; }

        /// <summary>
        /// Gets the store URL.
        /// </summary>
        /// <value>The store URL.</value>
        string StoreUrl { get; }

        /// <summary>
        /// Clears the cookies that are in cache of device.
        /// </summary>
        void ClearCookies();

        /// <summary>
        /// Gets the version code of the app.
        /// Can be build on Android.
        /// </summary>
        /// <returns>The current version code.</returns>
        int GetCurrentAppVersionCode();

        /// <summary>
        /// Gets the current app version as a string.
        /// </summary>
        /// <returns>The current version.</returns>
        string GetCurrentAppVersionString();

        /// <summary>
        /// Gets the current culture that is playing as the language of the display.
        /// </summary>
        /// <returns>The current culture.</returns>
        CultureInfo GetCurrentCulture();

        /// <summary>
        /// Gets the type of the device size.
        /// </summary>
        /// <returns>The device size.</returns>
        DeviceSizeType GetDeviceSize();

        /// <summary>
        /// Invokes an action from the main application thread.
        /// In typical XAML, while dealing with Commands/Actions, we need to explicitly invoke UI thread actions to modify the UI.
        /// This method is used to invoke such actions on the main UI thread.
        /// </summary>
        /// <param name="a">The action to invoke.</param>
        void InvokeOnMainThread(Action a);

        /// <summary>
        /// Opens a given URI. Wrapper to OS level URI launcher.
        /// </summary>
        /// <param name="uri">URI.</param>
        void OpenUri(Uri uri);

        /// <summary>
        /// Navigates to phone app settings.
        /// </summary>
        void NavigateToPhoneAppSettings();

        /// <summary>
        /// Sets the current culture.
        /// </summary>
        /// <param name="cultureInfo">Culture info.</param>
        void SetCurrentCulture(CultureInfo cultureInfo);

        /// <summary>
        /// Vibrates the device.
        /// </summary>
        /// <param name="vibrationSpan">Vibration span.</param>
        void Vibrate(TimeSpan? vibrationSpan = null);
    }
}
