/*
 * Keeps app data on the device in two places. Plain values and JSON-serialized objects go to a
 * named Xamarin.Essentials Preferences store; auth data and key/value secrets go to secure storage
 * through the migration service. MigrateAccountStoreToSecureStorage moves a legacy Xamarin.Auth
 * AccountStore entry into secure storage and records an "ASMigrated" flag in Preferences so later
 * calls skip it. ClearPreferences rewrites that flag after wiping the store. Most read and write
 * failures are logged to analytics and returned as null, false or the caller's default instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authentication;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace SyreRa.Core.Services
{
    public partial class PersistedDataService : IPersistedDataWrapper
    {
        /// <summary>
        /// Name of the shared Preferences store. Every Preferences call here passes it, so these
        /// keys stay apart from the app's default preferences.
        /// </summary>
        private const string FileName = "cfntyaXhgl";
        /// <summary>
        /// Account service id used by both the legacy AccountStore and the secure storage calls.
        /// </summary>
        private const string ServiceId = "ALKJSLKJHD";
        private readonly IAnalyticsService _analyticsService;
        private readonly ISecureAccountStorageMigrationService _secureAccountStorageMigrationService;

        private AccountStore _accountStore;

        public PersistedDataService(
            IAnalyticsService analyticsService,
            ISecureAccountStorageMigrationService secureAccountStorageMigrationService,
            IUserDataHelper userDataHelper)
        {
            _analyticsService = analyticsService;
            _secureAccountStorageMigrationService = secureAccountStorageMigrationService;
        }

        /// <summary>
        /// The legacy store is created on first access only; MigrateAccountStoreToSecureStorage is
        /// its only reader here.
        /// </summary>
        private AccountStore AccountStore => _accountStore ?? (_accountStore = AccountStore.Create());

        public void ClearData()
        {
            _secureAccountStorageMigrationService.ClearAccountStoreAsync(ServiceId);
        }

        public void ClearPreferences()
        {
            Preferences.Clear(FileName);
            // Restores the migration flag right after the wipe; without it, the next
            // MigrateAccountStoreToSecureStorage call would look at the AccountStore again.
            PersistValue("ASMigrated", true);
        }

        public bool Contains(string key)
        {
            return Preferences.ContainsKey(key, FileName);
        }

        public UserData GetAuthData()
        {
            try
            {
                // Takes the first account stored under ServiceId, waiting on the async lookup. A
                // null result and an empty list both give null.
                var accountInfo = _secureAccountStorageMigrationService.FindAccountsForServiceAsync(ServiceId)
                    .Result?.ToList().FirstOrDefault();

                return accountInfo.IsNull() ? null : accountInfo;
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
            }
            
            return null;
        }

        public T GetObject<T>(string key, T defaultValue)
        {
            // A missing key comes back as string.Empty, which returns defaultValue without any
            // attempt to deserialize.
            var data = GetValueOrDefault(key, string.Empty);
            if (data.IsEmpty())
            {
                return defaultValue;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch (Exception e)
            {
                // Malformed JSON is logged and also falls back to defaultValue.
                _analyticsService.LogException(e);
                return defaultValue;
            }
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            return Preferences.Get(key, defaultValue, FileName);
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Preferences.Get(key, defaultValue, FileName);
        }

        public bool PersistAuthData(UserData userData)
        {
            try
            {
                // Returns true when the SaveAsync call does not throw; a thrown exception is
                // logged and gives false.
                _secureAccountStorageMigrationService.SaveAsync(userData, ServiceId);
                return true;
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
            }

            return false;
        }

        public bool PersistObject<T>(string key, T value)
        {
            try
            {
                // Serialization failures are caught here too, so PersistObject returns false
                // instead of throwing.
                var data = JsonConvert.SerializeObject(value);
                return PersistValue(key, data);
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
                return false;
            }
        }

        public void RemoveValue(string key)
        {
            Preferences.Remove(key, FileName);
        }

        public async Task<bool> MigrateAccountStoreToSecureStorage()
        {
            try
            {
                // Once the flag is stored, every later call returns true at once without touching
                // the AccountStore.
                if (Contains("ASMigrated"))
                {
                    return true;
                }
                
                var accountStoreAccounts = AccountStore.FindAccountsForService(ServiceId).ToList();
                
                // With no legacy accounts there is nothing to move, but the flag is still set so
                // this path is skipped next time.
                if (!accountStoreAccounts.Any())
                {
                    PersistValue("ASMigrated", true);
                    _analyticsService.LogEvent("Secured Storage Migration", "User not logged in");
                            
                    return true;
                }
                
                var accountInfo = accountStoreAccounts.ToList().FirstOrDefault();

                if (accountInfo != null)
                {
                    // Only the first account is migrated: its "ACV" property is read as UserData
                    // JSON and saved to secure storage. With two legacy accounts, for example, the
                    // first is copied and both are then deleted.
                    var authData = JsonConvert.DeserializeObject<UserData>(accountInfo.Properties["ACV"]);
                    
                    await _secureAccountStorageMigrationService.SaveAsync(authData, ServiceId);
                    _analyticsService.LogEvent("Secured Storage Migration", "UserId", authData.UserId.ToString());
                }
                
                // Deletion runs only after the save has completed, and the flag is written last. A
                // failure anywhere above therefore leaves the flag unset, and the next call
                // retries.
                accountStoreAccounts.ForEach(account => AccountStore.Delete(account, ServiceId));
                
                PersistValue("ASMigrated", true);
            
                return true;
            }
            catch (Exception e)
            {
                // Errors are logged and reported as a false result.
                _analyticsService.LogException(e);
            }
            finally
            {
                await Task.CompletedTask; 
            }

            return false;
        }

        public Task<bool> PersistKeyToSecuredStorageAsync(string key, string value)
        {
            // Goes straight to secure storage through the migration service, separate from the
            // Preferences store used above.
            return _secureAccountStorageMigrationService.SetAsync(key, value);
        }

        public Task<string> GetValueFromSecuredStorageAsync(string key)
        {
            return _secureAccountStorageMigrationService.GetAsync(key);
        }
    }
}
