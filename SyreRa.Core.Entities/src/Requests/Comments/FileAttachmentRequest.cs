namespace SyreRa.Core.Entities.Requests.Comments
{
    /// <summary>
    /// A file sent with a comment: its name and its bytes.
    /// </summary>
    public class FileAttachmentRequest
    {
        public FileAttachmentRequest()
        {
        }

        /// <summary>
        /// Creates the attachment for a file name and its content.
        /// </summary>
        public FileAttachmentRequest(string fileName, byte[] fileContentBytes)
        {
            FileName = fileName;
            FileContentBytes = fileContentBytes;
        }

        public string FileName { get; set; }

        /// <summary>
        /// The whole file, sent in the JSON body.
        /// </summary>
        public byte[] FileContentBytes { get; set; }
    }
}
