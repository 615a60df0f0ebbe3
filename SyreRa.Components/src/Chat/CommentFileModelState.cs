namespace SyreRa.Components.Chat
{
    /// <summary>
    /// Upload state of a file attached to a comment.
    /// </summary>
    public enum CommentFileModelState
    {
        /// <summary>
        /// Waiting to be sent.
        /// </summary>
        Queued,
        /// <summary>
        /// Being sent.
        /// </summary>
        Uploading,
        /// <summary>
        /// Stored by the file service.
        /// </summary>
        Uploaded,
        /// <summary>
        /// Sending failed.
        /// </summary>
        Failed,
    }
}
