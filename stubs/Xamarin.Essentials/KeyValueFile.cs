// Part of the Xamarin.Essentials stand-in: the JSON file under FileSystem.AppDataDirectory that
// Preferences and SecureStorage keep their values in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Reads and writes one named key/value file in the app's data folder.
    /// </summary>
    internal static class KeyValueFile
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Runs an action on the values of the named file and writes them back when it reports a
        /// change.
        /// </summary>
        public static T Use<T>(string name, Func<Dictionary<string, string>, (T Result, bool Changed)> action)
        {
            lock (_lock)
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, name + ".json");
                var values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
                var (result, changed) = action(values);
                if (changed)
                {
                    Directory.CreateDirectory(FileSystem.AppDataDirectory);
                    File.WriteAllText(path, JsonSerializer.Serialize(values));
                }

                return result;
            }
        }
    }
}
