// Stand-in for Xamarin.Essentials.SecureStorage: key/value pairs kept in a file in
// FileSystem.AppDataDirectory (plain JSON; this machine has no key store).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Secrets the app keeps between runs.
    /// </summary>
    public static class SecureStorage
    {
        private const string FileName = "securestorage";

        /// <summary>
        /// The stored value, or null when the key is missing.
        /// </summary>
        public static Task<string> GetAsync(string key) =>
            Task.FromResult(KeyValueFile.Use(FileName, v => (v.TryGetValue(key, out var s) ? s : null, false)));

        /// <summary>
        /// Stores the value under the key.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            KeyValueFile.Use(FileName, v => { v[key] = value; return (0, true); });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the key; true when it was there.
        /// </summary>
        public static bool Remove(string key) => KeyValueFile.Use(FileName, v => { var removed = v.Remove(key); return (removed, removed); });

        /// <summary>
        /// Removes every key.
        /// </summary>
        public static void RemoveAll() => KeyValueFile.Use(FileName, v => { v.Clear(); return (0, true); });
    }
}
