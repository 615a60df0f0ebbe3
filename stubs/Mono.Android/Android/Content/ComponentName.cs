// Stand-in for Android.Content.ComponentName (Mono.Android): the class an explicit intent targets.
namespace Android.Content
{
    /// <summary>
    /// An app's package and one of its classes.
    /// </summary>
    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The class <paramref name="className"/> of package <paramref name="packageName"/>.
        /// </summary>
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        /// <summary>
        /// The package.
        /// </summary>
        public string PackageName { get; }

        /// <summary>
        /// The full name of the class.
        /// </summary>
        public string ClassName { get; }
    }
}
