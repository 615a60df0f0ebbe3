// Stand-in for Plugin.Media.Abstractions.MediaFile (a photo the camera handed back).
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// A photo file.
    /// </summary>
    public class MediaFile : IDisposable
    {
        /// <summary>
        /// Creates the file at the given path.
        /// </summary>
        public MediaFile(string path)
        {
            Path = path;
        }

        /// <summary>Where the file is.</summary>
        public string Path { get; }

        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        public Stream GetStream() => File.OpenRead(Path);

        /// <inheritdoc/>
        public void Dispose()
        {
        }
    }
}
