/*
 * Stores a list of UserData accounts as one JSON array in platform secure storage, keyed by a
 * service id, and offers plain string get and set wrappers over the same store.
 * FindAccountsForServiceAsync is the read path that SaveAsync and ClearAccountStoreAsync build on;
 * it turns a missing key or unreadable JSON into an empty list. SaveAsync swaps out the first
 * entry that has the same ContractorId and writes the whole list back.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authentication;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SyreRa.Core.Services
{
    public class SecureAccountStorageMigrationService : ISecureAccountStorageMigrationService
    {
        private readonly IAnalyticsService _analyticsService;

        public SecureAccountStorageMigrationService(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public async Task ClearAccountStoreAsync(string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Nothing is removed when the key is missing or its JSON can't be read, because both
            // give an empty list. Otherwise the service key is removed, and RemoveAll then clears
            // every other secure storage entry too.
            if (!accounts.Any()) return;

            SecureStorage.Remove(serviceId);
            SecureStorage.RemoveAll();
        }

        public async Task SaveAsync(UserData account, string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            var existingAccount = accounts.FirstOrDefault(i => i.ContractorId == account.ContractorId);

            if (existingAccount is not null)
            {
                accounts.Remove(existingAccount);
            }

            accounts.Add(account);

            // The whole list is rewritten. For example, saving contractor 7 when entries for 3 and
            // 7 exist stores [3, new 7], with the updated account moved to the end.
            var json = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, json);
        }

        public async Task<List<UserData>> FindAccountsForServiceAsync(string serviceId)
        {
            var json = await SecureStorage.GetAsync(serviceId);
            if (json is null) return new List<UserData>();

            try
            {
                return JsonConvert.DeserializeObject<List<UserData>>(json);
            }
            catch (Exception ex)
            {
                // A parse failure is logged and treated as no stored accounts, so the next
                // SaveAsync overwrites the corrupt entry.
                _analyticsService.LogException(ex);
                return new List<UserData>();
            }
        }

        public async Task<bool> SetAsync(string key, string value)
        {
            try
            {
                await SecureStorage.SetAsync(key, value);
                return true;
            }
            catch (Exception)
            {
                // A write failure shows up only as false; the exception is discarded.
                return false;
            }
        }

        public async Task<string> GetAsync(string key)
        {
            try
            {
                return await SecureStorage.GetAsync(key);
            }
            catch (Exception)
            {
                // A read failure returns an empty string, while a missing key comes back as null
                // (as checked in FindAccountsForServiceAsync), so the two results mean different
                // things.
                return string.Empty;
            }
        }
    }
}
