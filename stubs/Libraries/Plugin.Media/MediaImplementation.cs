// Stand-in for Plugin.Media's camera: the camera app opens on the device, and the photo taken is the
// file CrossMedia.PhotoPath names, handed back as it is (no resizing).
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// The camera of this machine.
    /// </summary>
    public class MediaImplementation : IMedia
    {
        /// <summary>
        /// Hands back the file CrossMedia.PhotoPath names; null (cancelled) when it names none.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            Xamarin.Essentials.Platform.AppContext.StartActivity(new global::Android.Content.Intent("android.media.action.IMAGE_CAPTURE")
                .SetFlags(global::Android.Content.ActivityFlags.NewTask));
            var path = CrossMedia.PhotoPath;
            return Task.FromResult(path != null && File.Exists(path) ? new MediaFile(path) : null);
        }
    }
}
