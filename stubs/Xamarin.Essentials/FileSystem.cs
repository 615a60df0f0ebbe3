// Stand-in for Xamarin.Essentials.FileSystem (the app's private data folder).
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Where the app keeps its own files.
    /// </summary>
    public static class FileSystem
    {
        private static string _appDataDirectory;

        /// <summary>
        /// The app's data folder: the value set here, else the ESSENTIALS_APP_DATA environment
        /// variable, else a folder named after the app under the user's local application data.
        /// </summary>
        public static string AppDataDirectory
        {
            get => _appDataDirectory
                ?? Environment.GetEnvironmentVariable("ESSENTIALS_APP_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Assembly.GetEntryAssembly()?.GetName().Name ?? "app");
            set => _appDataDirectory = value;
        }
    }
}
