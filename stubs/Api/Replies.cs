// Stand-in for the back-end server: the operation results its write calls answer with.
using SyreRa.Core.Entities.Responses;

namespace SyreRa.Api
{
    /// <summary>
    /// Builds OperationResult answers. The error list is never null, as the app reads it without a
    /// null check.
    /// </summary>
    public static class Replies
    {
        /// <summary>
        /// A successful result for the item written.
        /// </summary>
        public static OperationResult Ok(int itemId = 0) => new OperationResult { ItemId = itemId, ValidationErrorList = new int[0] };

        /// <summary>
        /// A refused write with the given error codes.
        /// </summary>
        public static OperationResult Failed(params int[] errors) => new OperationResult { ValidationError = true, ValidationErrorList = errors };
    }
}
