// Stand-in for Android.Content.ClipboardManager (Mono.Android): the device clipboard.
namespace Android.Content
{
    /// <summary>
    /// The clipboard; one per device, got with GetSystemService(Context.ClipboardService). A run
    /// reads what the app copied from <see cref="PrimaryClip"/>.
    /// </summary>
    public sealed class ClipboardManager : Java.Lang.Object
    {
        /// <summary>
        /// What the clipboard holds, or null.
        /// </summary>
        public ClipData PrimaryClip { get; set; }
    }
}
