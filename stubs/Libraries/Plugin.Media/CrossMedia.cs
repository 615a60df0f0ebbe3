// Stand-in for Plugin.Media.CrossMedia (access to the camera), with the setting naming the photo the
// camera takes.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// Access to the camera.
    /// </summary>
    public static class CrossMedia
    {
        /// <summary>The camera.</summary>
        public static IMedia Current { get; } = new MediaImplementation();

        /// <summary>The image file the camera takes; null when the user cancels.</summary>
        public static string PhotoPath { get; set; }
    }
}
