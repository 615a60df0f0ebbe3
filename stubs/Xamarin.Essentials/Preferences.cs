// Stand-in for Xamarin.Essentials.Preferences: named stores of settings, each kept in a file in
// FileSystem.AppDataDirectory.
using System.Globalization;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Settings the app keeps between runs, grouped in named stores.
    /// </summary>
    public static class Preferences
    {
        /// <summary>
        /// Whether the store holds the key.
        /// </summary>
        public static bool ContainsKey(string key, string sharedName) =>
            KeyValueFile.Use(FileName(sharedName), v => (v.ContainsKey(key), false));

        /// <summary>
        /// The stored text, or the default when the key is missing.
        /// </summary>
        public static string Get(string key, string defaultValue, string sharedName) =>
            KeyValueFile.Use(FileName(sharedName), v => (v.TryGetValue(key, out var s) ? s : defaultValue, false));

        /// <summary>
        /// The stored number, or the default when the key is missing or holds no number.
        /// </summary>
        public static int Get(string key, int defaultValue, string sharedName) =>
            int.TryParse(Get(key, null, sharedName), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        /// <summary>
        /// Stores text under the key.
        /// </summary>
        public static void Set(string key, string value, string sharedName) =>
            KeyValueFile.Use(FileName(sharedName), v => { v[key] = value; return (0, true); });

        /// <summary>
        /// Stores a number under the key.
        /// </summary>
        public static void Set(string key, int value, string sharedName) =>
            Set(key, value.ToString(CultureInfo.InvariantCulture), sharedName);

        /// <summary>
        /// Stores a flag under the key.
        /// </summary>
        public static void Set(string key, bool value, string sharedName) =>
            Set(key, value.ToString(CultureInfo.InvariantCulture), sharedName);

        /// <summary>
        /// Removes the key from the store.
        /// </summary>
        public static void Remove(string key, string sharedName) =>
            KeyValueFile.Use(FileName(sharedName), v => (0, v.Remove(key)));

        /// <summary>
        /// Removes every key from the store.
        /// </summary>
        public static void Clear(string sharedName) =>
            KeyValueFile.Use(FileName(sharedName), v => { v.Clear(); return (0, true); });

        private static string FileName(string sharedName) => "preferences." + sharedName;
    }
}
