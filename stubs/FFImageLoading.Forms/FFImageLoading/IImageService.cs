// Stand-in for FFImageLoading.IImageService (the image loading service).
using System;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// Loads images and keeps them cached.
    /// </summary>
    public interface IImageService
    {
        /// <summary>
        /// Starts the service with the given settings.
        /// </summary>
        void Initialize(Configuration configuration);

        /// <summary>
        /// Pauses or resumes image work, e.g. while a list scrolls.
        /// </summary>
        void SetPauseWork(bool pauseWork, bool progressive = false);

        /// <summary>
        /// Makes a load of the image at the given address.
        /// </summary>
        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);

        /// <summary>
        /// Removes the image cached under the key; with removeSimilar, also every key that starts
        /// with it.
        /// </summary>
        Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false);
    }
}
