namespace SyreRa.Components.Chat
{
    /// <summary>
    /// What the file service reports about a file attached to a comment.
    /// </summary>
    public class CommentFileResponse
    {
        /// <summary>
        /// File name shown in the attachment row.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Stored size, in bytes.
        /// </summary>
        public long FileStorageSizeInBytes { get; set; }
    }
}
