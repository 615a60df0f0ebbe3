// Stand-in for Android.Graphics.Drawables.Icon (Mono.Android): an icon from a resource or a bitmap.
using Android.Content;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// An icon: an app resource or a bitmap.
    /// </summary>
    public sealed class Icon : Java.Lang.Object
    {
        private Icon(string packageName, int resourceId, Bitmap bitmap)
        {
            PackageName = packageName;
            ResourceId = resourceId;
            Bitmap = bitmap;
        }

        /// <summary>
        /// The package holding the resource, or null for a bitmap icon.
        /// </summary>
        public string PackageName { get; }

        /// <summary>
        /// The resource id, or 0 for a bitmap icon.
        /// </summary>
        public int ResourceId { get; }

        /// <summary>
        /// The bitmap, or null for a resource icon.
        /// </summary>
        public Bitmap Bitmap { get; }

        /// <summary>
        /// The icon resource <paramref name="resId"/> of <paramref name="context"/>'s app.
        /// </summary>
        public static Icon CreateWithResource(Context context, int resId) => new Icon(context.PackageName, resId, null);

        /// <summary>
        /// An icon showing <paramref name="bits"/>.
        /// </summary>
        public static Icon CreateWithBitmap(Bitmap bits) => new Icon(null, 0, bits);
    }
}
