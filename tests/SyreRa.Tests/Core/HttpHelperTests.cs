/*
 * Checks HttpHelper's refusals, error reporting and token handling against a local API whose
 * answers each test sets, by reading what the API recorded. Each test builds fresh core parts and
 * signs in. It then changes connectivity or the answer function, calls SendRequest, and checks the
 * exception or the recorded requests. The offline and maintenance tests run UpdateAppStatusAsync
 * before the call so the status the helper checks already reflects the change.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Core.Entities.Requests;
using Xunit;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// HttpHelper's error paths and its sliding token.
    /// </summary>
    [Collection("Core")]
    public class HttpHelperTests
    {
        [Fact]
        public async Task OfflineRefusesTheCallWithoutReachingTheServer()
        {
            using var core = new CoreParts();
            core.SignIn();
            core.Connectivity.IsConnected = false;
            // The status is refreshed after going offline so the call below meets the offline
            // state.
            await core.AppStatus.UpdateAppStatusAsync(core.Auth);

            await Assert.ThrowsAsync<OfflineException>(() =>
                core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo"));
            // No request reached the server, so the refusal happened before any network call.
            Assert.Empty(core.Api.Requests);
        }

        [Fact]
        public async Task MaintenanceRefusesEveryLaterCall()
        {
            using var core = new CoreParts();
            core.SignIn();
            // Only the maintenance probe answers true; every other path gets an empty JSON object.
            core.Api.Answer = path => (200, path.EndsWith("IsSiteUnderMaintenanceMode") ? "true" : "{}", null);
            await core.AppStatus.UpdateAppStatusAsync(core.Auth);

            await Assert.ThrowsAsync<OfflineException>(() =>
                core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo"));
            // The probe is the only request recorded, so the later call was refused locally.
            Assert.Equal(new[] { "CoConMobileApp/IsSiteUnderMaintenanceMode" }, core.Api.Requests.Select(r => r.Path));
        }

        [Fact]
        public async Task FailedStatusThrowsWithTheUrl()
        {
            using var core = new CoreParts();
            core.SignIn();
            // Every path answers 500, so the exception must carry that status and the path
            // requested.
            core.Api.Answer = path => (500, "{}", null);

            var exception = await Assert.ThrowsAsync<CustomHttpException>(() =>
                core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo"));

            Assert.Equal(HttpStatusCode.InternalServerError, exception.StatusCode);
            Assert.Contains("Projects/GetProjectInfo", exception.Message);
        }

        [Fact]
        public async Task NewTokenInTheResponseReplacesTheStoredOne()
        {
            using var core = new CoreParts();
            core.SignIn("token-1");
            core.Api.Answer = path => (200, "{}", "token-2");

            await core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo");
            await core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo");

            Assert.Equal("token-2", core.UserDataHelper.GetUserData().ValidationToken);
            // The first call sends the signed-in token and the second sends the one the first
            // response returned.
            Assert.Equal(new[] { "token-1", "token-2" }, core.Api.Requests.Select(r => r.Token));
        }

        [Fact]
        public async Task ACallWithTheLongTimeoutLeavesARunningCallToFinish()
        {
            using var core = new CoreParts();
            core.SignIn();
            using var slowAnswer = new ManualResetEventSlim();
            core.Api.Answer = path =>
            {
                // The info call's answer is held until released, for at most ten seconds.
                if (path == "Projects/GetProjectInfo") slowAnswer.Wait(10000);
                return (200, "{}", null);
            };

            var running = core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo");
            while (!core.Api.Requests.Any()) await Task.Delay(10);
            // This starts only after the held call is recorded, so the two overlap.
            var longCall = core.Http.SendRequestWithMaxTimeOut<object, BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "TimeClock/ClockIn");
            slowAnswer.Set();

            // The held call still returns its body after the long-timeout call started beside it.
            Assert.Equal("{}", await running);
            await longCall;
        }
    }
}
