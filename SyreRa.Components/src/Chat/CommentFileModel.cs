using System.Windows.Input;

namespace SyreRa.Components.Chat
{
    /// <summary>
    /// One attachment row of a <see cref="CommentDisplay"/>: the file, its upload state, and the
    /// command run when the row is tapped.
    /// </summary>
    public class CommentFileModel
    {
        /// <summary>
        /// Shows the row.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Run with this model when the row is tapped.
        /// </summary>
        public ICommand TapCommand { get; set; }

        /// <summary>
        /// The file as the file service reports it.
        /// </summary>
        public CommentFileResponse FileResponse { get; set; }

        /// <summary>
        /// Upload state of the file.
        /// </summary>
        public CommentFileModelState FileState { get; set; }
    }
}
