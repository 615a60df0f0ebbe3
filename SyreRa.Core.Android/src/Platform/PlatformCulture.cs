using System;

namespace SyreRa.Core.Android.Platform
{
    /// <summary>
    /// A culture tag as the platform gives it ("en-US", "gsw-CH"), split into its parts.
    /// </summary>
    public class PlatformCulture
    {
        /// <summary>
        /// Takes the language part of <paramref name="platformCultureString"/>: what comes before
        /// its first '-' or '_', or the whole tag when it has neither.
        /// </summary>
        public PlatformCulture(string platformCultureString)
        {
            var tag = platformCultureString.Replace("_", "-");
            var dashIndex = tag.IndexOf("-", StringComparison.Ordinal);
            LanguageCode = dashIndex > 0 ? tag.Substring(0, dashIndex) : tag;
        }

        /// <summary>
        /// The language part, e.g. "gsw" for "gsw-CH".
        /// </summary>
        public string LanguageCode { get; }
    }
}
