// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// The running app.
    /// </summary>
    public class Application : Android.Content.Context
    {
        private const string ManifestFile = "AndroidManifest.xml";
        private static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";
        private static Application _context;
        private static PackageInfo _manifest;

        /// <summary>
        /// The app's context, there as long as the process runs.
        /// </summary>
        public static Android.Content.Context Context => _context ??= new Application();

        /// <summary>
        /// The app's package name and versions, as its manifest gives them: a run may set them;
        /// else they are read from AndroidManifest.xml in the app's base directory (package,
        /// android:versionCode, android:versionName); without that file the entry assembly's name
        /// in lower case is the package, its version the version name, and
        /// major * 10000 + minor * 100 + build the version code.
        /// </summary>
        public static PackageInfo Manifest
        {
            get => _manifest ??= ReadManifest();
            set => _manifest = value;
        }

        /// <inheritdoc/>
        public override string PackageName => Manifest.PackageName;

        /// <inheritdoc/>
        public override Android.Content.Context ApplicationContext => this;

        internal PackageManager Packages { get; } = new PackageManager();

        private static PackageInfo ReadManifest()
        {
            string path = Path.Combine(AppContext.BaseDirectory, ManifestFile);
            if (File.Exists(path))
            {
                XElement manifest = XDocument.Load(path).Root;
                return new PackageInfo
                {
                    PackageName = (string)manifest.Attribute("package"),
                    VersionCode = (int?)manifest.Attribute(AndroidNamespace + "versionCode") ?? 0,
                    VersionName = (string)manifest.Attribute(AndroidNamespace + "versionName")
                };
            }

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
