// Stand-in for FFImageLoading.Transformations.CornersTransformation (rounds an image's corners).
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Shapes the corners of an image, each with its own size.
    /// </summary>
    public class CornersTransformation : ITransformation
    {
        #region Properties

        /// <summary>
        /// How the corners are shaped.
        /// </summary>
        public CornerTransformType CornersTransformType { get; set; }

        /// <summary>
        /// Size of the top-left corner.
        /// </summary>
        public double TopLeftCornerSize { get; set; }

        /// <summary>
        /// Size of the top-right corner.
        /// </summary>
        public double TopRightCornerSize { get; set; }

        /// <summary>
        /// Size of the bottom-left corner.
        /// </summary>
        public double BottomLeftCornerSize { get; set; }

        /// <summary>
        /// Size of the bottom-right corner.
        /// </summary>
        public double BottomRightCornerSize { get; set; }

        /// <inheritdoc />
        public string Key => string.Format(CultureInfo.InvariantCulture, "CornersTransformation,{0},{1},{2},{3},{4}",
            CornersTransformType, TopLeftCornerSize, TopRightCornerSize, BottomLeftCornerSize, BottomRightCornerSize);

        #endregion
    }
}
