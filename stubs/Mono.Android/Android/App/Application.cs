// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context.
using System;
using System.Reflection;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// The running app.
    /// </summary>
    public class Application : Android.Content.Context
    {
        private static Application _context;
        private static PackageInfo _manifest;

        /// <summary>
        /// The app's context, there as long as the process runs.
        /// </summary>
        public static Android.Content.Context Context => _context ??= new Application();

        /// <summary>
        /// The app's manifest data (package name, versions, icon). A host sets it; until then it
        /// comes from the entry assembly: its name in lower case, its version as the version name,
        /// and major * 10000 + minor * 100 + build as the version code.
        /// </summary>
        public static PackageInfo Manifest
        {
            get => _manifest ??= FromEntryAssembly();
            set => _manifest = value;
        }

        /// <inheritdoc/>
        public override string PackageName => Manifest.PackageName;

        /// <inheritdoc/>
        public override Android.Content.Context ApplicationContext => this;

        internal PackageManager Packages { get; } = new PackageManager();

        private static PackageInfo FromEntryAssembly()
        {
            AssemblyName name = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName();
            Version version = name.Version ?? new Version(1, 0, 0);
            return new PackageInfo
            {
                PackageName = name.Name.ToLowerInvariant(),
                VersionName = version.ToString(3),
                VersionCode = version.Major * 10000 + version.Minor * 100 + Math.Max(version.Build, 0)
            };
        }
    }
}
