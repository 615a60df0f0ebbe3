using System;
using System.IO;
using SyreRa.Core.Data;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Http;
using SyreRa.Core.Proxies.AppCenter;
using SyreRa.Core.Proxies.LiteDB;
using SyreRa.Core.Repositories;
using SyreRa.Core.Services;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// The core's own classes wired as CoreInitializer wires them, talking to a local API, with
    /// the local store in a temp folder. Only the network state, the device and the API url are
    /// the test's.
    /// </summary>
    public sealed class CoreParts : IDisposable
    {
        readonly string _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public CoreParts()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "syrera-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            // LocalApplicationData, where LiteDBProxy keeps the store, follows XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);

            ClientConstants.BuildConfiguration ??= new MSBuildConfiguration { Configuration = BuildConfigurations.Debug, Platform = BuildPlatforms.Android };

            Analytics = new AppCenterService(new AnalyticsProxy(), new AppCenterProxy(), new CrashesProxy());
            AppStatus = new AppStatusHelper(Connectivity, Analytics);
            Http = new HttpHelper(Analytics, null, UserDataHelper, new TestUrlResolver(Api.BaseUrl), AppStatus);
            PersistedData = new PersistedDataService(Analytics, new SecureAccountStorageMigrationService(Analytics), UserDataHelper);
            DataStorage = new DataStorageServices(PersistedData, AppStatus, Analytics, new LiteDBProxy());
            Auth = new AuthService(DataStorage, Analytics, Device, Http, PersistedData, UserDataHelper, Connectivity, null);
        }

        public string DataFolder { get; }
        public LocalApi Api { get; } = new LocalApi();
        public TestConnectivity Connectivity { get; } = new TestConnectivity();
        public TestDevice Device { get; } = new TestDevice();
        public UserDataHelper UserDataHelper { get; } = new UserDataHelper();
        public AppCenterService Analytics { get; }
        public AppStatusHelper AppStatus { get; }
        public HttpHelper Http { get; }
        public PersistedDataService PersistedData { get; }
        public DataStorageServices DataStorage { get; }
        public AuthService Auth { get; }

        /// <summary>
        /// Puts a signed-in user in memory, as sign-in does.
        /// </summary>
        public UserData SignIn(string token = "token-1")
        {
            var userData = new UserData(null) { UserId = 7, ContractorId = 3, UserIsValid = true, ValidationToken = token, LastRefreshTime = DateTime.UtcNow };
            UserDataHelper.UpdateUserData(userData);
            return userData;
        }

        /// <summary>
        /// Turns the offline store on and opens the user's store, as sign-in does.
        /// </summary>
        public bool OpenLocalStore()
        {
            PersistedData.PersistObject("IsOfflineStorageEnabled", true);
            return DataStorage.InitializeLocalDataStoreForUser("store-key", 7);
        }

        public void Dispose()
        {
            Api.Dispose();
            PersistedData.RemoveValue("IsOfflineStorageEnabled");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            Directory.Delete(DataFolder, true);
        }
    }
}
