using System;
using Microsoft.AppCenter;

using SyreRa.Core.Entities.Interfaces.Proxies;

namespace SyreRa.Core.Proxies.AppCenter
{
    /// <summary>
    /// Represents the Microsoft.AppCenter unified and easy way to start all the SDKs used in the app.
    /// </summary>
    public class AppCenterProxy : IAppCenterProxy
    {
        /// <summary>
        /// Start Microsoft.AppCenter services, this can only be called once per run of the application 
        /// and should be called from the app main entry (like OnCreate of Application (Android) or 
        /// AppDelegate (iOS), App constructor (UWP), App constructor in Xamarin.Forms).<br />
        /// Starts all services in the application, use this method when all services you use require secret.
        /// </summary>
        /// <param name="appSecret">
        /// Application secret for your app on Microsoft.AppCenter.
        /// </param>
        /// <param name="services">
        /// The Microsoft.AppCenter is the unified and easy way to start all the SDKs used in the app
        /// Only required in Xamarin apps, IAppCenterProxy.AnalyticsProxy and IAppCenterProxy.CrashesProxy
        /// are the separate API for Xamarin and C# apps.
        /// </param>
        public void Start(string appSecret, params Type[] services)
        {
            // The service types select which App Center modules start, such as Analytics and
            // Crashes, with the given secret.
            Microsoft.AppCenter.AppCenter.Start(appSecret, services);
        }

        /// <summary>
        /// All events will be associated with that id. The id you send must match the pattern
        /// ^[a-zA-Z0-9](([a-zA-Z0-9\-._]*)?[a-zA-Z0-9])?$ otherwise it gets ignored
        /// This is required only to use user metrics feature on this specific user.
        /// </summary>
        /// <param name="userId">
        /// User identifier.
        /// </param>
        public void SetUserId(string userId)
        {
            // An id not matching the pattern is ignored by the SDK and no error reaches the
            // caller.
            Microsoft.AppCenter.AppCenter.SetUserId(userId);
        }
    }
}
