// Stand-in for Android.Content.Intent (Mono.Android): a request to start an activity or a broadcast.
using System.Collections.Generic;
using Android.OS;
using Java.IO;

namespace Android.Content
{
    /// <summary>
    /// An action, its data, a target class and named extras.
    /// </summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        /// <summary>Start as the main entry point.</summary>
        public const string ActionMain = "android.intent.action.MAIN";

        /// <summary>Pick an item from data.</summary>
        public const string ActionPick = "android.intent.action.PICK";

        /// <summary>Let the user choose content of a type.</summary>
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";

        /// <summary>Show the data to the user.</summary>
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>Let the user choose the app that handles an intent.</summary>
        public const string ActionChooser = "android.intent.action.CHOOSER";

        /// <summary>The user may pick several items.</summary>
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        /// <summary>The MIME types a picker may offer (a text array).</summary>
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        /// <summary>The intent a chooser starts.</summary>
        public const string ExtraIntent = "android.intent.extra.INTENT";

        /// <summary>The title a chooser shows.</summary>
        public const string ExtraTitle = "android.intent.extra.TITLE";

        /// <summary>The intent a legacy home-screen shortcut starts.</summary>
        public const string ExtraShortcutIntent = "android.intent.extra.shortcut.INTENT";

        /// <summary>A legacy shortcut's icon as a resource.</summary>
        public const string ExtraShortcutIconResource = "android.intent.extra.shortcut.ICON_RESOURCE";

        /// <summary>A legacy shortcut's icon as a bitmap.</summary>
        public const string ExtraShortcutIcon = "android.intent.extra.shortcut.ICON";

        /// <summary>A legacy shortcut's name.</summary>
        public const string ExtraShortcutName = "android.intent.extra.shortcut.NAME";

        /// <summary>
        /// An empty intent.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// An intent for <paramref name="action"/>.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// An intent for <paramref name="action"/> on <paramref name="uri"/>.
        /// </summary>
        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// An explicit intent for the class <paramref name="type"/> of this app.
        /// </summary>
        public Intent(Context packageContext, System.Type type)
        {
            Component = new ComponentName(packageContext.PackageName, type.FullName);
        }

        /// <summary>
        /// The action.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The data URI.
        /// </summary>
        public Android.Net.Uri Data { get; set; }

        /// <summary>
        /// Items that came with the intent (e.g. several picked images).
        /// </summary>
        public ClipData ClipData { get; set; }

        /// <summary>
        /// The MIME type of the data.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The flags.
        /// </summary>
        public ActivityFlags Flags { get; set; }

        /// <summary>
        /// The target class of an explicit intent, or null.
        /// </summary>
        public ComponentName Component { get; set; }

        /// <summary>
        /// The extras, or null when none was ever added.
        /// </summary>
        public Bundle Extras { get; private set; }

        /// <summary>
        /// A chooser intent that lets the user pick the app for <paramref name="target"/>.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        /// <summary>
        /// Adds flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Replaces the flags.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>
        /// Sets the action.
        /// </summary>
        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Sets the MIME type.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        /// <summary>Adds a text extra.</summary>
        public Intent PutExtra(string name, string value) => Put(name, value);

        /// <summary>Adds a number extra.</summary>
        public Intent PutExtra(string name, int value) => Put(name, value);

        /// <summary>Adds a long number extra.</summary>
        public Intent PutExtra(string name, long value) => Put(name, value);

        /// <summary>Adds a yes/no extra.</summary>
        public Intent PutExtra(string name, bool value) => Put(name, value);

        /// <summary>Adds a text array extra.</summary>
        public Intent PutExtra(string name, string[] value) => Put(name, value);

        /// <summary>Adds a parcelable extra (an intent, a bitmap, a bundle …).</summary>
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        /// <summary>Adds a serializable extra (e.g. a locale).</summary>
        public Intent PutExtra(string name, ISerializable value) => Put(name, value);

        /// <summary>Adds a text list extra.</summary>
        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, new List<string>(value));

        /// <summary>
        /// The text extra <paramref name="name"/>, or null.
        /// </summary>
        public string GetStringExtra(string name) => Extras?.GetString(name);

        /// <summary>
        /// The number extra <paramref name="name"/>, or <paramref name="defaultValue"/> when there is
        /// none of that kind.
        /// </summary>
        public int GetIntExtra(string name, int defaultValue) => Extras?.Get(name) is int value ? value : defaultValue;

        /// <summary>
        /// The long number extra <paramref name="name"/>, or <paramref name="defaultValue"/> when
        /// there is none of that kind.
        /// </summary>
        public long GetLongExtra(string name, long defaultValue) => Extras?.Get(name) is long value ? value : defaultValue;

        /// <summary>
        /// The text array extra <paramref name="name"/>, or null.
        /// </summary>
        public string[] GetStringArrayExtra(string name) => Extras?.Get(name) as string[];

        /// <summary>
        /// The text list extra <paramref name="name"/>, or null.
        /// </summary>
        public IList<string> GetStringArrayListExtra(string name) => Extras?.Get(name) as IList<string>;

        private Intent Put(string name, object value)
        {
            Extras ??= new Bundle();
            Extras.Put(name, value);
            return this;
        }

        /// <summary>
        /// An icon resource of an app, for a legacy home-screen shortcut.
        /// </summary>
        public sealed class ShortcutIconResource : Java.Lang.Object, IParcelable
        {
            private ShortcutIconResource(string packageName, int resourceId)
            {
                PackageName = packageName;
                ResourceId = resourceId;
            }

            /// <summary>
            /// The package holding the resource.
            /// </summary>
            public string PackageName { get; }

            /// <summary>
            /// The resource id.
            /// </summary>
            public int ResourceId { get; }

            /// <summary>
            /// The icon resource <paramref name="resourceId"/> of <paramref name="context"/>'s app.
            /// </summary>
            public static ShortcutIconResource FromContext(Context context, int resourceId)
            {
                return new ShortcutIconResource(context.PackageName, resourceId);
            }
        }
    }
}
