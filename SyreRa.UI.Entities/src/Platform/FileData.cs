using System;
using System.IO;

namespace SyreRa.UI.Entities.Platform
{
    /// <summary>
    /// A file the user picked: where it is, its name and extension, and its content, read once
    /// from the stream the picker hands over.
    /// </summary>
    public class FileData
    {
        #region Fields

        private readonly Func<Stream> _streamGetter;
        private byte[] _dataArray;

        #endregion

        #region Constructors

        public FileData(string filePath, string fileName, string fileExtension, Func<Stream> streamGetter)
        {
            FilePath = filePath;
            FileName = fileName;
            FileExtension = fileExtension;
            _streamGetter = streamGetter;
        }

        #endregion

        #region Properties

        public string FilePath { get; }

        public string FileName { get; }

        /// <summary>
        /// Without the dot; the uploader may fill in a missing one.
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// The file's content; empty when no stream was given.
        /// </summary>
        public byte[] DataArray
        {
            get
            {
                if (_dataArray != null)
                    return _dataArray;

                if (_streamGetter == null)
                    return _dataArray = Array.Empty<byte>();

                using (var stream = _streamGetter())
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    _dataArray = memoryStream.ToArray();
                }

                return _dataArray;
            }
        }

        #endregion
    }
}
