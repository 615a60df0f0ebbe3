// Stand-in for Android.App.Activity (Mono.Android): a screen of the app and its lifecycle.
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// An activity. The OS's part is played by whoever hosts it: it sets <see cref="Intent"/> and
    /// calls the Perform* methods in the order Android would (create, start, resume … pause, stop,
    /// destroy), which call the matching On* methods.
    /// </summary>
    public class Activity : Context
    {
        private static int _resumedCount;

        /// <summary>
        /// How many activities are resumed (on screen) now.
        /// </summary>
        public static int ResumedCount => _resumedCount;

        /// <summary>
        /// The intent that started the activity.
        /// </summary>
        public Intent Intent { get; set; }

        /// <summary>
        /// Whether <see cref="Finish"/> was called.
        /// </summary>
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// The intents started with <see cref="StartActivityForResult"/> whose result hasn't come
        /// back, by request code.
        /// </summary>
        public Dictionary<int, Intent> PendingResults { get; } = new Dictionary<int, Intent>();

        /// <summary>
        /// Starts the activity <paramref name="intent"/> names, to get a result back through
        /// <see cref="OnActivityResult"/> with <paramref name="requestCode"/>.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            PendingResults[requestCode] = intent;
            StartActivity(intent);
        }

        /// <summary>
        /// Closes the activity.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
        }

        /// <summary>
        /// The user pressed Back; by default the activity closes.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// The user answered a permission request.
        /// </summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>Creates the activity, as the OS does when it launches it.</summary>
        public void PerformCreate(Bundle savedInstanceState) => Looper.MainLooper.Run(() => OnCreate(savedInstanceState));

        /// <summary>Makes the activity visible.</summary>
        public void PerformStart() => Looper.MainLooper.Run(OnStart);

        /// <summary>Brings the activity to the front, where the user interacts with it.</summary>
        public void PerformResume()
        {
            Interlocked.Increment(ref _resumedCount);
            Looper.MainLooper.Run(OnResume);
        }

        /// <summary>Takes the activity out of the front.</summary>
        public void PerformPause()
        {
            Looper.MainLooper.Run(OnPause);
            Interlocked.Decrement(ref _resumedCount);
        }

        /// <summary>Hides the activity.</summary>
        public void PerformStop() => Looper.MainLooper.Run(OnStop);

        /// <summary>Destroys the activity.</summary>
        public void PerformDestroy() => Looper.MainLooper.Run(OnDestroy);

        /// <summary>Delivers a new intent to the running activity.</summary>
        public void PerformNewIntent(Intent intent) => Looper.MainLooper.Run(() => OnNewIntent(intent));

        /// <summary>
        /// Delivers the result of an activity started with <see cref="StartActivityForResult"/>.
        /// </summary>
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            PendingResults.Remove(requestCode);
            Looper.MainLooper.Run(() => OnActivityResult(requestCode, resultCode, data));
        }

        /// <summary>The activity is being created.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>The activity becomes visible.</summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>The activity comes to the front.</summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>The activity leaves the front.</summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>The activity is hidden.</summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>The activity is destroyed.</summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>A new intent came for the running activity.</summary>
        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>An activity started for a result has ended.</summary>
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}
