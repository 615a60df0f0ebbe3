/*
 * Provides an Android-native HttpMessageHandler that follows redirects, decompresses gzip and
 * deflate responses, and has proxy use enabled.
 */
using Xamarin.Android.Net;
using System.Net.Http;

namespace SyreRa.Core.Android.Platform
{
    public class NativeHandler: SyreRa.Core.Entities.Interfaces.Platform.INativeHandler
    {
        public HttpMessageHandler MessageHandler
        {
            get
            {

                // Each read of MessageHandler builds a new handler, so callers get separate
                // instances rather than one reused object.
                var httpclientHandler = new AndroidClientHandler()
                {
                    AllowAutoRedirect = true,
                    AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
                    UseProxy = true,
                };
                return httpclientHandler;
            }
        }
    }
}
