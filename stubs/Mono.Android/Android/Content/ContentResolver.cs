// Stand-in for Android.Content.ContentResolver (Mono.Android): opens content by URI.
using System.IO;

namespace Android.Content
{
    /// <summary>
    /// Opens the content a URI names. This host has no content providers, so it opens files
    /// ("file:" URIs and plain paths); any other URI throws FileNotFoundException, as Android does
    /// for an unknown provider.
    /// </summary>
    public sealed class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// A stream reading the content of <paramref name="uri"/>.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri.Scheme == null || uri.Scheme == "file")
            {
                return File.OpenRead(uri.Path);
            }

            throw new FileNotFoundException("No content provider: " + uri);
        }
    }
}
