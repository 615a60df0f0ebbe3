// Stand-in for FFImageLoading.Work.TaskParameter (one image load asked of the image service).
using System;
using System.Threading.Tasks;

namespace FFImageLoading.Work
{
    /// <summary>
    /// One image load: the address to fetch and how long the result stays cached.
    /// </summary>
    public class TaskParameter
    {
        #region Fields

        private readonly ImageService _imageService;

        #endregion

        #region Constructors

        internal TaskParameter(ImageService imageService, string url, TimeSpan? cacheDuration)
        {
            _imageService = imageService;
            Url = url;
            CacheDuration = cacheDuration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Address of the image.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// How long the downloaded image stays cached; null keeps it until invalidated.
        /// </summary>
        public TimeSpan? CacheDuration { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Downloads the image into the cache without showing it. A failed download is logged.
        /// </summary>
        public Task DownloadOnlyAsync()
        {
            return _imageService.DownloadAsync(Url, CacheDuration);
        }

        #endregion
    }
}
