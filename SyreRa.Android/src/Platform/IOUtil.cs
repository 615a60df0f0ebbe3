using System;
using Uri = Android.Net.Uri;

namespace SyreRa.Android.Platform
{
    /// <summary>
    /// Where a picked file's content is read from, and its name.
    /// </summary>
    public static class IOUtil
    {
        /// <summary>
        /// Whether <paramref name="path"/> is a content URI, read through the content resolver,
        /// rather than a file path.
        /// </summary>
        public static bool IsMediaStore(string path)
        {
            return path != null && path.StartsWith("content:", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The file's path for a file URI or a bare path; the URI's text for any other URI, which
        /// <see cref="IsMediaStore"/> then recognises.
        /// </summary>
        public static string GetPath(Uri uri)
        {
            return uri.Scheme == null || uri.Scheme == "file" ? uri.Path : uri.ToString();
        }

        /// <summary>
        /// The last segment of the URI's path, e.g. "plan.pdf" for "file:///sdcard/Download/plan.pdf".
        /// </summary>
        public static string GetFileName(Uri uri)
        {
            var path = uri.Path ?? uri.ToString();
            return System.IO.Path.GetFileName(path.TrimEnd('/'));
        }
    }
}
