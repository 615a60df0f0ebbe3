/*
 * An IDevice for tests whose version code and OS type can be set. The version string is built from
 * the code in the invariant culture, and every other member returns a fixed value or does nothing.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// The device facts VersionHelper reads: app version and OS type.
    /// </summary>
    public class TestDevice : IDevice
    {
        public string DeviceId => "test-device";
        public int OSType { get; set; } = 2;
        public int VersionCode { get; set; } = 12;
        public string StoreUrl => string.Empty;
        public void ClearCookies() { }
        public int GetCurrentAppVersionCode() => VersionCode;
        public string GetCurrentAppVersionString() => VersionCode.ToString(CultureInfo.InvariantCulture);
        public CultureInfo GetCurrentCulture() => CultureInfo.InvariantCulture;
        public DeviceSizeType GetDeviceSize() => default;
        /// <summary>
        /// Runs the action at once on the calling thread, so code that dispatches to the main
        /// thread runs synchronously in tests.
        /// </summary>
        public void InvokeOnMainThread(Action a) => a();
        public void OpenUri(Uri uri) { }
        public void NavigateToPhoneAppSettings() { }
        public void SetCurrentCulture(CultureInfo cultureInfo) { }
        public void Vibrate(TimeSpan? vibrationSpan = null) { }
    }
}
