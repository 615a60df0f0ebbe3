// Stand-in for Java.Util.Locale (Mono.Android): the device's language and country.
using System.Globalization;
using Java.IO;

namespace Java.Util
{
    /// <summary>
    /// A language and country, written "en_US" as Java does.
    /// </summary>
    public sealed class Locale : Java.Lang.Object, ISerializable
    {
        private static Locale _default;

        /// <summary>
        /// A locale of <paramref name="language"/> (e.g. "en") and <paramref name="country"/>
        /// (e.g. "US", may be empty).
        /// </summary>
        public Locale(string language, string country)
        {
            Language = language ?? string.Empty;
            Country = country ?? string.Empty;
        }

        /// <summary>
        /// The device's locale: the one set with <see cref="SetDefault"/>, else the language and
        /// region of this process's UI culture when first asked (en_US, Android's default, when
        /// that culture is the invariant one).
        /// </summary>
        public static Locale Default => _default ??= FromCulture(CultureInfo.CurrentUICulture);

        /// <summary>
        /// The language code, lower case.
        /// </summary>
        public string Language { get; }

        /// <summary>
        /// The country code, upper case; empty when there is none.
        /// </summary>
        public string Country { get; }

        /// <summary>
        /// Changes the device's locale.
        /// </summary>
        public static void SetDefault(Locale locale)
        {
            _default = locale;
        }

        /// <summary>
        /// "language_COUNTRY", or the language alone when there is no country.
        /// </summary>
        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;

        private static Locale FromCulture(CultureInfo culture)
        {
            if (culture.Name.Length == 0)
            {
                return new Locale("en", "US");
            }

            // "en-US" gives language "en" and country "US"; a neutral culture has no country.
            string[] parts = culture.Name.Split('-');
            string country = parts.Length > 1 && parts[parts.Length - 1].Length == 2 ? parts[parts.Length - 1] : string.Empty;
            return new Locale(parts[0], country);
        }
    }
}
