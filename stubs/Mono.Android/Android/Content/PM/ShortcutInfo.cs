// Stand-in for Android.Content.PM.ShortcutInfo (Mono.Android): a launcher shortcut.
using Android.Graphics.Drawables;

namespace Android.Content.PM
{
    /// <summary>
    /// A home-screen shortcut: an id, a label, an icon and the intent it starts.
    /// </summary>
    public sealed class ShortcutInfo : Java.Lang.Object
    {
        private ShortcutInfo()
        {
        }

        /// <summary>
        /// The shortcut's id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The intent the shortcut starts.
        /// </summary>
        public Intent Intent { get; private set; }

        /// <summary>
        /// The label shown under the icon.
        /// </summary>
        public string ShortLabel { get; private set; }

        /// <summary>
        /// The icon.
        /// </summary>
        public Icon Icon { get; private set; }

        /// <summary>
        /// Builds a <see cref="ShortcutInfo"/>.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            private readonly ShortcutInfo _info = new ShortcutInfo();

            /// <summary>
            /// A shortcut with id <paramref name="id"/> for <paramref name="context"/>'s app.
            /// </summary>
            public Builder(Context context, string id)
            {
                _info.Id = id;
            }

            /// <summary>Sets the intent.</summary>
            public Builder SetIntent(Intent intent)
            {
                _info.Intent = intent;
                return this;
            }

            /// <summary>Sets the label.</summary>
            public Builder SetShortLabel(string shortLabel)
            {
                _info.ShortLabel = shortLabel;
                return this;
            }

            /// <summary>Sets the icon.</summary>
            public Builder SetIcon(Icon icon)
            {
                _info.Icon = icon;
                return this;
            }

            /// <summary>The shortcut.</summary>
            public ShortcutInfo Build() => _info;
        }
    }
}
