// Stand-in for FFImageLoading.Config.Configuration (the settings the image service starts with).
using FFImageLoading.Helpers;

namespace FFImageLoading.Config
{
    /// <summary>
    /// Settings the image service is initialised with.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Logger the image service writes its debug lines and errors to; null writes nothing.
        /// </summary>
        public IMiniLogger Logger { get; set; }
    }
}
