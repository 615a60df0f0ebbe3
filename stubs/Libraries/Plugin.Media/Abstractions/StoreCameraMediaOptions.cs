// Stand-in for Plugin.Media.Abstractions.StoreCameraMediaOptions (how a photo is taken and kept).
namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// How a photo is taken and kept.
    /// </summary>
    public class StoreCameraMediaOptions
    {
        /// <summary>Whether the photo is also saved to the gallery.</summary>
        public bool SaveToAlbum { get; set; }

        /// <summary>Largest width or height of the photo, in pixels.</summary>
        public int? MaxWidthHeight { get; set; }
    }
}
