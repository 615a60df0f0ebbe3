// Stand-in for Android.Graphics.Bitmap (Mono.Android): a decoded image.
using Android.OS;

namespace Android.Graphics
{
    /// <summary>
    /// An image: the encoded bytes it was decoded from, or the app resource it came from.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object, IParcelable
    {
        internal Bitmap(byte[] encoded, int resourceId)
        {
            Encoded = encoded;
            ResourceId = resourceId;
        }

        /// <summary>
        /// The encoded image (PNG, JPEG, GIF, WebP or BMP), or null for a resource image.
        /// </summary>
        public byte[] Encoded { get; }

        /// <summary>
        /// The drawable resource id the image came from, or 0.
        /// </summary>
        public int ResourceId { get; }
    }
}
