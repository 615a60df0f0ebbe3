/*
 * Builds a VersionHelper over a LaunchRepository whose VersionService sends through core.Http,
 * then checks IsLatestVersionBreaking against the newer-version lists the server answers with.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities;
using SyreRa.Core.Repositories;
using SyreRa.Core.Repositories.Auth;
using SyreRa.Core.Services;
using Xunit;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// When VersionHelper sends the user to the forced update.
    /// </summary>
    [Collection("Core")]
    public class VersionHelperTests
    {
        static VersionHelper CreateVersionHelper(CoreParts core)
        {
            var launchRepository = new LaunchRepository(null, new VersionService(core.Analytics, core.Http), core.DataStorage);
            return new VersionHelper(core.Device, launchRepository);
        }

        [Fact]
        public async Task NewerVersionThatBreaksPreviousForcesTheUpdate()
        {
            using var core = new CoreParts();
            Assert.True(core.OpenLocalStore());
            core.Device.VersionCode = 12;
            // With the device at 12, versions 13 and 14 are both newer and 14 breaks the previous
            // one, so the update is forced even though 13 alone would not force it.
            core.Api.Answer = path => (200, "[{\"VersionCode\":13,\"BreaksPrevious\":false},{\"VersionCode\":14,\"BreaksPrevious\":true}]", null);

            Assert.True(await CreateVersionHelper(core).IsLatestVersionBreaking());

            // The single request is expected to post the app type, the current version code and
            // the device's OS type.
            var request = JObject.Parse(Assert.Single(core.Api.Requests).Body);
            Assert.Equal("Version/GetNewerVersions", core.Api.Requests[0].Path);
            Assert.Equal(MobileAppType.Constructor, (int)request["AppType"]);
            Assert.Equal(12, (int)request["CurrentVersionCode"]);
            Assert.Equal(core.Device.OSType, (int)request["OSType"]);
        }

        [Fact]
        public async Task NewerVersionsThatKeepCompatibilityDoNotForceTheUpdate()
        {
            using var core = new CoreParts();
            Assert.True(core.OpenLocalStore());
            // A newer version that keeps compatibility leaves the update optional.
            core.Api.Answer = path => (200, "[{\"VersionCode\":13,\"BreaksPrevious\":false}]", null);

            Assert.False(await CreateVersionHelper(core).IsLatestVersionBreaking());
        }

        [Fact]
        public async Task UnansweredVersionCheckDoesNotForceTheUpdate()
        {
            using var core = new CoreParts();
            Assert.True(core.OpenLocalStore());
            // A 500 answer is expected to give false instead of throwing.
            core.Api.Answer = path => (500, "{}", null);

            Assert.False(await CreateVersionHelper(core).IsLatestVersionBreaking());
        }
    }
}
