using System.Globalization;
using SyreRa.Core.Entities.Resources;

namespace SyreRa.UI.Entities.Resx
{
    /// <summary>
    /// Named access to the app's strings: each property is the translation of the key of its name.
    /// </summary>
    public static class Texts
    {
        /// <summary>
        /// "Ok".
        /// </summary>
        public static string Ok => Get(nameof(Ok));

        /// <summary>
        /// "Oops_Error_Title".
        /// </summary>
        public static string Oops_Error_Title => Get(nameof(Oops_Error_Title));

        /// <summary>
        /// "ThereAreNoPhotosOnThisProjectMessage".
        /// </summary>
        public static string ThereAreNoPhotosOnThisProjectMessage => Get(nameof(ThereAreNoPhotosOnThisProjectMessage));

        private static string Get(string key) => TranslateHelper.GetValue(CultureInfo.CurrentUICulture, key);
    }
}
