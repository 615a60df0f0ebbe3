// Stand-in for Plugin.Media.Abstractions.IMedia (the device camera).
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// The device camera.
    /// </summary>
    public interface IMedia
    {
        /// <summary>
        /// Takes a photo; null when the user cancels.
        /// </summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
