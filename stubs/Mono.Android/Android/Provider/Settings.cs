// Stand-in for Android.Provider.Settings (Mono.Android): the device's system settings.
using System.Collections.Generic;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    /// <summary>
    /// System settings.
    /// </summary>
    public sealed class Settings
    {
        /// <summary>
        /// Secure settings, which apps may read but not write.
        /// </summary>
        public sealed class Secure
        {
            /// <summary>The device's 64-bit id, as 16 hex digits.</summary>
            public const string AndroidId = "android_id";

            /// <summary>
            /// The settings by name. The device id is this machine's id (the first 16 hex digits of
            /// /etc/machine-id) when the machine has one; a run may set others.
            /// </summary>
            public static Dictionary<string, string> Values { get; } = new Dictionary<string, string>
            {
                [AndroidId] = ReadMachineId()
            };

            /// <summary>
            /// The setting <paramref name="name"/>, or null when it isn't set.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return Values.TryGetValue(name, out string value) ? value : null;
            }

            private static string ReadMachineId()
            {
                const string path = "/etc/machine-id";
                string id = File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
                return id.Length >= 16 ? id.Substring(0, 16) : null;
            }
        }
    }
}
