// Stand-in for Android.Net.Uri (Mono.Android): an Android URI (content:, file:, http:, package: …).
using Android.OS;

namespace Android.Net
{
    /// <summary>
    /// A URI kept as its text.
    /// </summary>
    public sealed class Uri : Java.Lang.Object, IParcelable
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The part before the first ':', or null when there is none.
        /// </summary>
        public string Scheme
        {
            get
            {
                int colon = _text.IndexOf(':');
                return colon > 0 ? _text.Substring(0, colon) : null;
            }
        }

        /// <summary>
        /// The path of a hierarchical URI ("file:///a/b" gives "/a/b"), the text itself when it
        /// has no scheme, else null.
        /// </summary>
        public string Path
        {
            get
            {
                if (Scheme == null)
                {
                    return _text;
                }

                return System.Uri.TryCreate(_text, System.UriKind.Absolute, out System.Uri uri) && _text.Contains("://")
                    ? System.Uri.UnescapeDataString(uri.AbsolutePath)
                    : null;
            }
        }

        /// <summary>
        /// The URI <paramref name="uriString"/>, taken as it is.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// "scheme:ssp#fragment", the scheme-specific part and fragment escaped.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            string text = scheme + ":" + System.Uri.EscapeDataString(ssp ?? string.Empty);
            return new Uri(fragment == null ? text : text + "#" + System.Uri.EscapeDataString(fragment));
        }

        /// <summary>
        /// The URI's text.
        /// </summary>
        public override string ToString() => _text;
    }
}
