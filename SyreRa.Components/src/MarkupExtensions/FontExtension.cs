using System;
using SyreRa.Components.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.MarkupExtensions
{
    /// <summary>
    /// Gives a font of the chosen face in a size per platform:
    /// {markupExtensions:Font Style=Medium, IOSSize=15, AndroidSize=14.5}.
    /// </summary>
    public class FontExtension : IMarkupExtension<Font>
    {
        /// <summary>
        /// The face; Medium takes Inter-SemiBold, the heavier Inter face the app's styles name,
        /// and Regular takes Inter-Regular.
        /// </summary>
        public FontStyle Style { get; set; }

        /// <summary>
        /// Size used on iOS.
        /// </summary>
        public double IOSSize { get; set; }

        /// <summary>
        /// Size used on Android and every other platform.
        /// </summary>
        public double AndroidSize { get; set; }

        public Font ProvideValue(IServiceProvider serviceProvider)
        {
            var size = Device.RuntimePlatform == Device.iOS ? IOSSize : AndroidSize;

            return Font.OfSize(Style == FontStyle.Medium ? "Inter-SemiBold" : "Inter-Regular", size);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
