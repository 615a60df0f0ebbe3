// Stand-in for Android.OS.Environment (Mono.Android): names of the shared storage folders.
namespace Android.OS
{
    /// <summary>
    /// Shared storage folder names.
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// The public downloads folder.
        /// </summary>
        public const string DirectoryDownloads = "Download";
    }
}
