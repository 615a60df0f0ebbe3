/*
 * Defines local key-value storage: typed values and objects stored under string keys, the
 * signed-in user's auth data and an asynchronous secured store. The two GetValueOrDefault
 * overloads are chosen by the type of the default, int or string. The Persist methods report
 * success as a bool, and the secured-storage methods return tasks.
 */
using SyreRa.Core.Entities.Responses.Authentication;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Data
{
    /// <summary>
    /// Represents the mechanisms available to store and retrieve data in local storage.
    /// </summary>
    public interface IPersistedDataWrapper
    {
        void ClearData();

        void ClearPreferences();

        bool Contains(string key);

        UserData GetAuthData();

        T GetObject<T>(string key, T defaultValue = default);

        int GetValueOrDefault(string key, int defaultValue);

        string GetValueOrDefault(string key, string defaultValue);

        bool PersistAuthData(UserData userData);

        bool PersistObject<T>(string key, T value);

        bool PersistValue<T>(string key, T value);

        void RemoveValue(string key);

        Task<bool> MigrateAccountStoreToSecureStorage();

        Task<bool> PersistKeyToSecuredStorageAsync(string key, string value);

        Task<string> GetValueFromSecuredStorageAsync(string key);
    }
}
