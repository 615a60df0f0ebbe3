/*
 * Runs Android platform services inside an app run: a custom alert shown through the dialogs, the
 * device id and app version, and the culture taken from the device locale. The Jobs collection
 * runs these tests one at a time, since they share the static container and static recorders.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Content;
using Secure = Android.Provider.Settings.Secure;
using Android.Widget;
using Autofac;
using Java.Util;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Platform;
using Xunit;
using Application = Android.App.Application;

namespace SyreRa.Tests.Jobs.Android
{
    [Collection("Jobs")]
    public class PlatformServicesTests
    {
        [Fact]
        public async Task ACustomAlertShowsItsTitleAndMessage()
        {
            using var run = new AppRun();
            var dialogs = (UserDialogs)UserDialogs.Instance;
            // Only dialogs shown after this count are checked, so dialogs left by earlier tests
            // don't matter.
            int before = dialogs.Shown.Count;

            await CoreInitializer.Container.Resolve<ICustomAlertHelper>().DisplayCustomAlertAsync(CustomAlertTextAlignType.Middle, "Over budget", "The cost exceeds the budget line.");

            // The alert is recorded as its title and message joined by ": ".
            Assert.Equal("Over budget: The cost exceeds the budget line.", dialogs.Shown.Skip(before).Single());
        }

        [Fact]
        public void TheDeviceIdIsWrappedAndStableAndTheVersionComesFromThePackage()
        {
            using var run = new AppRun();
            var device = CoreInitializer.Container.Resolve<IDevice>();

            Assert.Matches("^coco[0-9a-f]+342$", device.DeviceId);
            // Resolving the device again gives the same id.
            Assert.Equal(device.DeviceId, CoreInitializer.Container.Resolve<IDevice>().DeviceId);
            string machineId = Secure.GetString(null, Secure.AndroidId);
            // When the platform gives no Android id, only the id's shape is checked.
            if (machineId != null)
                Assert.Equal("coco" + machineId + "342", device.DeviceId);
            var package = Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0);
            Assert.Equal(package.VersionName, device.GetCurrentAppVersionString());
            Assert.Equal(package.VersionCode, device.GetCurrentAppVersionCode());
        }

        /// <summary>
        /// Legacy and regional language codes are mapped to cultures: "in" becomes "id", and "gsw"
        /// with CH becomes de-CH.
        /// </summary>
        [Theory]
        [InlineData("en", "US", "en-US")]
        [InlineData("in", "ID", "id-ID")]
        [InlineData("gsw", "CH", "de-CH")]
        public void TheCultureFollowsTheDeviceLocale(string language, string country, string expected)
        {
            using var run = new AppRun();
            Locale.SetDefault(new Locale(language, country));
            try
            {
                Assert.Equal(expected, CoreInitializer.Container.Resolve<IDevice>().GetCurrentCulture().Name);
            }
            finally
            {
                // The default locale is reset even when the assertion fails, so later tests don't
                // run under this locale.
                Locale.SetDefault(null);
            }
        }
    }
}
