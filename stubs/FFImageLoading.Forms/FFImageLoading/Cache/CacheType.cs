// Stand-in for FFImageLoading.Cache.CacheType (which cache an image is kept in or removed from).
namespace FFImageLoading.Cache
{
    /// <summary>
    /// The cache an image is kept in, or removed from.
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// The in-memory cache.
        /// </summary>
        Memory,

        /// <summary>
        /// The disk cache.
        /// </summary>
        Disk,

        /// <summary>
        /// No cache.
        /// </summary>
        None
    }
}
