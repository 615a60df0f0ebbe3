// Stand-in for FFImageLoading.Transformations.CornerTransformType (which corners are shaped, and how).
namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Which corners a <see cref="CornersTransformation"/> shapes, and how.
    /// </summary>
    public enum CornerTransformType
    {
        /// <summary>
        /// All four corners are rounded.
        /// </summary>
        AllRounded
    }
}
