// Stand-in for Android.Content.PM.PackageInfo (Mono.Android): an installed package's manifest data.
namespace Android.Content.PM
{
    /// <summary>
    /// A package's name, versions and application entry.
    /// </summary>
    public sealed class PackageInfo : Java.Lang.Object
    {
        /// <summary>
        /// The package name.
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// The version number the store compares.
        /// </summary>
        public int VersionCode { get; set; }

        /// <summary>
        /// The version shown to users.
        /// </summary>
        public string VersionName { get; set; }

        /// <summary>
        /// The application entry.
        /// </summary>
        public ApplicationInfo ApplicationInfo { get; set; } = new ApplicationInfo();
    }
}
