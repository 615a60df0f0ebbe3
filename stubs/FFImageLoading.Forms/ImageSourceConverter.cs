// Stand-in for FFImageLoading.Forms.ImageSourceConverter (turns text into an image source).
using System;
using System.Linq;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Turns text into an image source. "resource://Name" reads the embedded resource Name from
    /// whichever loaded assembly holds it; other text is converted as Xamarin.Forms does.
    /// </summary>
    public class ImageSourceConverter : TypeConverter
    {
        #region Constants

        private const string ResourceScheme = "resource://";

        #endregion

        #region Methods

        /// <inheritdoc />
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null || !value.StartsWith(ResourceScheme, StringComparison.OrdinalIgnoreCase))
            {
                return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
            }

            var name = value.Substring(ResourceScheme.Length);
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(name));
            return assembly == null ? null : ImageSource.FromStream(() => assembly.GetManifestResourceStream(name));
        }

        #endregion
    }
}
