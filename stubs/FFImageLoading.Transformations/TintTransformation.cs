// Stand-in for FFImageLoading.Transformations.TintTransformation (tints an image with one colour).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Tints an image with the colour given as hex text or a colour name.
    /// </summary>
    public class TintTransformation : ITransformation
    {
        #region Properties

        /// <summary>
        /// The tint colour, as hex text or a colour name.
        /// </summary>
        public string HexColor { get; set; }

        /// <summary>
        /// True to paint every visible pixel in the tint colour rather than blend it.
        /// </summary>
        public bool EnableSolidColor { get; set; }

        /// <inheritdoc />
        public string Key => "TintTransformation," + HexColor + "," + EnableSolidColor;

        #endregion
    }
}
