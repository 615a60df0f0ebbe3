// Stand-in for Android.Graphics.BitmapFactory (Mono.Android): decodes images.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>
    /// Makes bitmaps from streams and resources.
    /// </summary>
    public static class BitmapFactory
    {
        private static readonly byte[][] Signatures =
        {
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' },
            new byte[] { 0xFF, 0xD8, 0xFF },
            new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8' },
            new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' },
            new byte[] { (byte)'B', (byte)'M' }
        };

        /// <summary>
        /// The drawable resource <paramref name="id"/> of the app.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id) => new Bitmap(null, id);

        /// <summary>
        /// Reads the whole stream; an image of a known format gives a bitmap, anything else null, as
        /// Android gives for data it can't decode.
        /// </summary>
        public static async Task<Bitmap> DecodeStreamAsync(Stream stream)
        {
            var buffer = new MemoryStream();
            await stream.CopyToAsync(buffer);
            byte[] bytes = buffer.ToArray();
            bool isImage = Signatures.Any(signature => bytes.Length > signature.Length && bytes.Take(signature.Length).SequenceEqual(signature));
            return isImage ? new Bitmap(bytes, 0) : null;
        }
    }
}
