using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Autofac;
using SyreRa.Android.Initializers;
using SyreRa.Android.Interfaces;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Initializers;
using SyreRa.UI;
using SyreRa.UI.Initializers;
using Xamarin.Forms.Platform.Android;

namespace SyreRa.Android
{
    /// <summary>
    /// The launcher activity: it starts Xamarin.Forms, builds the container and loads the app with
    /// the push data its intent carries.
    /// </summary>
    [Activity(Label = "SyreRa", Icon = "@drawable/ic_launcher", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        #region Constants

        /// <summary>
        /// Request code of the speech recognizer, as SpeechRecognitionService starts it.
        /// </summary>
        private const int SpeechRequestCode = 0;

        /// <summary>
        /// The extras a notification or a reply puts on the intent that opens a thread.
        /// </summary>
        private static readonly string[] IntPayloadKeys = { "projectId", "commentFK", "commentType", "questionId" };

        #endregion

        #region Properties

        /// <summary>
        /// The running activity, for the platform services that start activities for a result.
        /// </summary>
        public static MainActivity Instance { get; private set; }

        #endregion

        #region Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            CoreInitializer.Init(new PlatformInitializer(), new UIInitializer(), new MSBuildConfiguration
            {
                Configuration = BuildConfigurations.Local,
                Platform = BuildPlatforms.Android
            });

            LoadApplication(new App(GetPushOptions(Intent)));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == SpeechRequestCode)
                CoreInitializer.Container.Resolve<ISpeechRecognitionService>().HandleResult(requestCode, resultCode, data);
            else
                CoreInitializer.Container.Resolve<IMediaServiceAndroid>().HandleResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// A notification tapped while the app runs reloads it with its thread, which the
        /// navigation opens once the main tabs are set again.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            Dictionary<string, object> options = GetPushOptions(intent);
            if (options == null)
                return;

            LoadApplication(new App(options));
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Null when the intent carries no thread to open.
        /// </summary>
        private static Dictionary<string, object> GetPushOptions(Intent intent)
        {
            if (string.IsNullOrEmpty(intent?.GetStringExtra("projectId")))
                return null;

            var options = new Dictionary<string, object>
            {
                { "associatedItemName", intent.GetStringExtra("associatedItemName") }
            };
            foreach (string key in IntPayloadKeys)
            {
                int.TryParse(intent.GetStringExtra(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
                options[key] = value;
            }

            return options;
        }

        #endregion
    }
}
