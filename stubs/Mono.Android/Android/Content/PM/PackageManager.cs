// Stand-in for Android.Content.PM.PackageManager (Mono.Android): the installed packages and features.
using Android.App;

namespace Android.Content.PM
{
    /// <summary>
    /// Answers about installed packages. The only package installed here is the app itself,
    /// described by <see cref="Application.Manifest"/>.
    /// </summary>
    public sealed class PackageManager : Java.Lang.Object
    {
        /// <summary>The device has a microphone.</summary>
        public const string FeatureMicrophone = "android.hardware.microphone";

        /// <summary>
        /// The manifest data of <paramref name="packageName"/>; a package not installed throws
        /// <see cref="NameNotFoundException"/>.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            PackageInfo manifest = Application.Manifest;
            if (manifest.PackageName != packageName)
            {
                throw new NameNotFoundException(packageName);
            }

            return manifest;
        }

        /// <summary>
        /// A package that isn't installed was asked for.
        /// </summary>
        public sealed class NameNotFoundException : System.Exception
        {
            /// <summary>
            /// <paramref name="name"/> isn't installed.
            /// </summary>
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
