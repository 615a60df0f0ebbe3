// Stand-in for FFImageLoading.ImageService (downloads images and keeps them in an in-memory cache).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// Downloads images over HTTP and keeps their bytes in memory, keyed by address.
    /// </summary>
    public class ImageService : IImageService
    {
        #region Fields

        private static readonly HttpClient _httpClient = new HttpClient();
        private readonly Dictionary<string, (byte[] Bytes, DateTime? Expires)> _cache = new Dictionary<string, (byte[] Bytes, DateTime? Expires)>();

        #endregion

        #region Properties

        /// <summary>
        /// The one service of the app.
        /// </summary>
        public static IImageService Instance { get; } = new ImageService();

        /// <summary>
        /// Settings given to Initialize.
        /// </summary>
        public Configuration Config { get; private set; } = new Configuration();

        /// <summary>
        /// True while image work is paused.
        /// </summary>
        public bool IsPaused { get; private set; }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Initialize(Configuration configuration)
        {
            Config = configuration ?? new Configuration();
        }

        /// <inheritdoc />
        public void SetPauseWork(bool pauseWork, bool progressive = false)
        {
            IsPaused = pauseWork;
        }

        /// <inheritdoc />
        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null)
        {
            return new TaskParameter(this, url, cacheDuration);
        }

        /// <inheritdoc />
        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            lock (_cache)
            {
                var keys = removeSimilar
                    ? _cache.Keys.Where(k => k.StartsWith(key ?? string.Empty, StringComparison.Ordinal)).ToList()
                    : new List<string> { key };
                foreach (var k in keys)
                {
                    _cache.Remove(k);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives the cached bytes of the address, or null when they are missing or expired.
        /// </summary>
        public byte[] GetCached(string url)
        {
            lock (_cache)
            {
                return url != null && _cache.TryGetValue(url, out var entry) && (entry.Expires == null || entry.Expires > DateTime.UtcNow)
                    ? entry.Bytes
                    : null;
            }
        }

        internal async Task DownloadAsync(string url, TimeSpan? cacheDuration)
        {
            try
            {
                var bytes = await _httpClient.GetByteArrayAsync(url).ConfigureAwait(false);
                lock (_cache)
                {
                    _cache[url] = (bytes, cacheDuration.HasValue ? DateTime.UtcNow + cacheDuration : null);
                }

                Config.Logger?.Debug("Downloaded " + url);
            }
            catch (Exception ex)
            {
                Config.Logger?.Error("Download failed: " + url, ex);
            }
        }

        #endregion
    }
}
