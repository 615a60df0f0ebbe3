// Stand-in for Android.Webkit.CookieManager (Mono.Android): the web views' cookie store.
using System;
using System.Net;

namespace Android.Webkit
{
    /// <summary>
    /// The cookies the app's web views keep, by URL.
    /// </summary>
    public sealed class CookieManager : Java.Lang.Object
    {
        private CookieContainer _cookies = new CookieContainer();

        private CookieManager()
        {
        }

        /// <summary>
        /// The one cookie store.
        /// </summary>
        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>
        /// Stores a cookie for <paramref name="url"/>, given as a Set-Cookie header value.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            _cookies.SetCookies(new Uri(url), value);
        }

        /// <summary>
        /// The cookies sent to <paramref name="url"/> as a Cookie header value, or null when there
        /// are none.
        /// </summary>
        public string GetCookie(string url)
        {
            string header = _cookies.GetCookieHeader(new Uri(url));
            return header.Length == 0 ? null : header;
        }

        /// <summary>
        /// Removes every cookie; <paramref name="callback"/> is not called back here.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback)
        {
            _cookies = new CookieContainer();
        }
    }
}
