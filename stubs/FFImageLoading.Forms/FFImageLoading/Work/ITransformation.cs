// Stand-in for FFImageLoading.Work.ITransformation (a change applied to an image after loading).
namespace FFImageLoading.Work
{
    /// <summary>
    /// A change applied to a loaded image, such as rounded corners or a tint.
    /// </summary>
    public interface ITransformation
    {
        /// <summary>
        /// Text naming the transformation and its settings.
        /// </summary>
        string Key { get; }
    }
}
