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
    /// destroy), which call the matching On* methods. An activity started from the app comes in
    /// front of the one on screen, as <see cref="Cover"/> tells.
    /// </summary>
    public class Activity : Context
    {
        private static readonly List<Activity> Covered = new List<Activity>();
        private static int _resumedCount;
        private static Activity _front;
        private bool _resumed;
        private bool _stopped;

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
            // The activity this one covered comes back.
            if (Covered.Count > 0 && !Covered.Contains(this))
            {
                Activity back = Covered[Covered.Count - 1];
                Covered.Remove(back);
                back.PerformStart();
                back.PerformResume();
            }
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

        /// <summary>
        /// Creates the activity, as the OS does when it launches it. The app's data folder (the
        /// user's local application data) is there, as on a device.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create);
            Looper.MainLooper.Run(() => OnCreate(savedInstanceState));
        }

        /// <summary>Makes the activity visible; a stopped activity is restarted first.</summary>
        public void PerformStart()
        {
            if (_stopped)
                Looper.MainLooper.Run(OnRestart);
            _stopped = false;
            Looper.MainLooper.Run(OnStart);
        }

        /// <summary>Brings the activity to the front, where the user interacts with it.</summary>
        public void PerformResume()
        {
            if (_resumed)
                return;
            _resumed = true;
            _front = this;
            Interlocked.Increment(ref _resumedCount);
            Looper.MainLooper.Run(OnResume);
        }

        /// <summary>Takes the activity out of the front.</summary>
        public void PerformPause()
        {
            if (!_resumed)
                return;
            _resumed = false;
            Interlocked.CompareExchange(ref _front, null, this);
            Looper.MainLooper.Run(OnPause);
            Interlocked.Decrement(ref _resumedCount);
        }

        /// <summary>Hides the activity.</summary>
        public void PerformStop()
        {
            if (_stopped)
                return;
            _stopped = true;
            Looper.MainLooper.Run(OnStop);
        }

        /// <summary>Destroys the activity.</summary>
        public void PerformDestroy()
        {
            Covered.Remove(this);
            Looper.MainLooper.Run(OnDestroy);
        }

        /// <summary>Delivers a new intent to the running activity.</summary>
        public void PerformNewIntent(Intent intent) => Looper.MainLooper.Run(() => OnNewIntent(intent));

        /// <summary>
        /// Delivers the result of an activity started with <see cref="StartActivityForResult"/>.
        /// </summary>
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            PendingResults.Remove(requestCode);
            bool back = _stopped;
            if (back)
                PerformStart();
            Looper.MainLooper.Run(() => OnActivityResult(requestCode, resultCode, data));
            if (back)
                PerformResume();
        }

        /// <summary>
        /// The activity <paramref name="intent"/> names comes in front of the one on screen, which
        /// is paused and stopped (unless the intent is for that activity itself). The one on screen
        /// comes back (restart, start, resume) when the one in front ends: when the result comes
        /// back for one started for a result, when it finishes for one of this app's activities,
        /// and at once for another app's screen (the dialer, mail, maps, the browser, the camera),
        /// as the user leaves it again.
        /// </summary>
        internal static void Cover(Intent intent)
        {
            Activity front = _front;
            if (front == null || intent.Component?.ClassName == front.GetType().FullName)
                return;

            front.PerformPause();
            front.PerformStop();
            if (front.PendingResults.ContainsValue(intent))
                return;
            if (intent.Component != null)
            {
                Covered.Add(front);
                return;
            }

            front.PerformStart();
            front.PerformResume();
        }

        /// <summary>The activity is being created.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>The stopped activity is about to become visible again.</summary>
        protected virtual void OnRestart()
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
