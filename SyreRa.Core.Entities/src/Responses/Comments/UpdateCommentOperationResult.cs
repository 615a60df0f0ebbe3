/*
 * Result of saving a comment: item id, validation flag with error codes, and a separate
 * file-attachment error flag with text.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class UpdateCommentOperationResult
    {
        public string FileAttachmentsErrorText { get; set; }
        public bool FileAttachmentsHasError { get; set; }
        public int ItemId { get; set; }
        public bool ValidationError { get; set; }
        public List<int> ValidationErrorList { get; set; }
    }
}
