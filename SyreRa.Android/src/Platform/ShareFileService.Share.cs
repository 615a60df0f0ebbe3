using System;
using System.Threading.Tasks;

namespace SyreRa.Android.Platform
{
    public partial class ShareFileService
    {
        /// <summary>
        /// Sharing a file is not implemented, so the returned task fails with
        /// NotImplementedException.
        /// </summary>
        public Task ShareFileAsync(string contentDisposition, string url, bool shouldParseFileName = false)
        {
            return Task.FromException(new NotImplementedException("Sharing a file is not implemented."));
        }
    }
}
