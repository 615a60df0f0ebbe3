// Stand-in for Xamarin.Auth.AccountStore: accounts per service, kept in accounts.json in
// Xamarin.Essentials.FileSystem.AppDataDirectory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xamarin.Essentials;

namespace Xamarin.Auth
{
    /// <summary>
    /// The device's saved accounts, per service.
    /// </summary>
    public class AccountStore
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Opens the device's account store.
        /// </summary>
        public static AccountStore Create() => new AccountStore();

        /// <summary>
        /// The accounts saved for the service.
        /// </summary>
        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (_lock)
            {
                return Load().TryGetValue(serviceId, out var accounts) ? accounts : new List<Account>();
            }
        }

        /// <summary>
        /// Saves the account for the service, replacing one of the same user name.
        /// </summary>
        public void Save(Account account, string serviceId)
        {
            lock (_lock)
            {
                var store = Load();
                if (!store.TryGetValue(serviceId, out var accounts))
                {
                    store[serviceId] = accounts = new List<Account>();
                }

                accounts.RemoveAll(a => a.Username == account.Username);
                accounts.Add(account);
                Write(store);
            }
        }

        /// <summary>
        /// Deletes the account (matched by user name) from the service.
        /// </summary>
        public void Delete(Account account, string serviceId)
        {
            lock (_lock)
            {
                var store = Load();
                if (store.TryGetValue(serviceId, out var accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
                {
                    Write(store);
                }
            }
        }

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "accounts.json");

        private static Dictionary<string, List<Account>> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, List<Account>>>(File.ReadAllText(FilePath))
            : new Dictionary<string, List<Account>>();

        private static void Write(Dictionary<string, List<Account>> store)
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }
    }
}
