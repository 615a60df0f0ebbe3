// Stand-in for Xamarin.Android.Net.AndroidClientHandler (Mono.Android): the HTTP handler on Android's
// network stack; here the .NET one.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    /// <summary>
    /// An HTTP message handler; on this host it is .NET's HttpClientHandler.
    /// </summary>
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
