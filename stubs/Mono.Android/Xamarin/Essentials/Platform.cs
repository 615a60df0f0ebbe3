// Stand-in for Xamarin.Essentials.Platform (Xamarin.Essentials, Android part): the activity and
// application context Essentials works with.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Essentials' link to the Android app.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// The activity given to <see cref="Init"/>, or null before.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// The application's context.
        /// </summary>
        public static Context AppContext => Application.Context;

        /// <summary>
        /// Links Essentials to <paramref name="activity"/>, as the app's activity does in OnCreate.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Hands on the user's answer to a permission request. Essentials' permission stand-in
        /// answers its requests itself, so none is waiting here and nothing is done.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
