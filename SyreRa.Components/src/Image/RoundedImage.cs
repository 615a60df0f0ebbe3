using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SyreRa.Components.Image
{
    /// <summary>
    /// Cached image whose corners are rounded by <see cref="CornerRadius"/>.
    /// </summary>
    public class RoundedImage : CachedImage
    {
        /// <summary>
        /// Radius of the rounded corners.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(RoundedImage), 0f);

        /// <summary>
        /// Radius of the rounded corners.
        /// </summary>
        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
