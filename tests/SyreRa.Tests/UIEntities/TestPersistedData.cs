/*
 * Keeps every key-value setting in one dictionary, including the values written through the
 * secured-storage methods, and keeps the session in the separate AuthData property. Both clear
 * methods empty only the dictionary, so AuthData survives them, and reads cast the stored object
 * back to the requested type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// Stored settings and the stored session, kept in memory.
    /// </summary>
    public class TestPersistedData : IPersistedDataWrapper
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public UserData AuthData { get; set; }

        public void ClearData() => _values.Clear();
        public void ClearPreferences() => _values.Clear();
        public bool Contains(string key) => _values.ContainsKey(key);
        public UserData GetAuthData() => AuthData;
        /// <summary>
        /// A missing key returns defaultValue; a stored value of another type makes the cast throw
        /// InvalidCastException, for example a value stored as long and read with T = int.
        /// </summary>
        public T GetObject<T>(string key, T defaultValue = default) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;
        /// <summary>
        /// Both overloads pass to GetObject with T taken from defaultValue, so they follow its
        /// default and cast rules.
        /// </summary>
        public int GetValueOrDefault(string key, int defaultValue) => GetObject(key, defaultValue);
        public string GetValueOrDefault(string key, string defaultValue) => GetObject(key, defaultValue);
        public bool PersistAuthData(UserData userData) { AuthData = userData; return true; }
        /// <summary>
        /// Overwrites any existing value for the key and always reports success.
        /// </summary>
        public bool PersistObject<T>(string key, T value) { _values[key] = value; return true; }
        public bool PersistValue<T>(string key, T value) => PersistObject(key, value);
        public void RemoveValue(string key) => _values.Remove(key);
        public Task<bool> MigrateAccountStoreToSecureStorage() => Task.FromResult(true);
        /// <summary>
        /// Shares the dictionary with PersistObject, so GetObject&lt;string&gt;(key) also sees this
        /// value.
        /// </summary>
        public Task<bool> PersistKeyToSecuredStorageAsync(string key, string value) => Task.FromResult(PersistObject(key, value));
        /// <summary>
        /// Returns null when the key is absent; a non-string value under the key throws before any
        /// task is made.
        /// </summary>
        public Task<string> GetValueFromSecuredStorageAsync(string key) => Task.FromResult(GetObject<string>(key, null));
    }
}
