// Stand-in for Android.Content.PM.ShortcutManager (Mono.Android): asks the launcher to pin shortcuts.
using System.Collections.Generic;
using Android.OS;

namespace Android.Content.PM
{
    /// <summary>
    /// The launcher's shortcuts. Pin requests are kept in <see cref="Pinned"/>.
    /// </summary>
    public sealed class ShortcutManager : Java.Lang.Object
    {
        /// <summary>
        /// Every shortcut the app asked to pin, oldest first.
        /// </summary>
        public static List<ShortcutInfo> Pinned { get; } = new List<ShortcutInfo>();

        /// <summary>
        /// Whether the launcher can pin shortcuts: from Android 8.0 on.
        /// </summary>
        public bool IsRequestPinShortcutSupported => Build.VERSION.SdkInt >= BuildVersionCodes.O;

        /// <summary>
        /// Asks the launcher to pin <paramref name="shortcut"/>; <paramref name="resultIntent"/> would
        /// be sent once it is pinned. The request is kept in <see cref="Pinned"/>.
        /// </summary>
        public bool RequestPinShortcut(ShortcutInfo shortcut, IntentSender resultIntent)
        {
            Pinned.Add(shortcut);
            return true;
        }
    }
}
