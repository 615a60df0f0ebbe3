// Stand-in for Microsoft.AppCenter.AppCenter: keeps the secret and services it was started with and
// the user id (nothing is sent anywhere).
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts App Center's services.
    /// </summary>
    public static class AppCenter
    {
        /// <summary>The app secret given to Start.</summary>
        public static string AppSecret { get; private set; }

        /// <summary>The services started.</summary>
        public static List<Type> Services { get; } = new List<Type>();

        /// <summary>The user id given last.</summary>
        public static string UserId { get; private set; }

        /// <summary>
        /// Starts the given services with the app secret.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services.AddRange(services);
        }

        /// <summary>
        /// Sets the id of the signed-in user.
        /// </summary>
        public static void SetUserId(string userId)
        {
            UserId = userId;
        }
    }
}
