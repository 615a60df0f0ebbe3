/*
 * Result of updating a comment's partners: item id, validation flag and error codes.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Comments
{
    public class UpdateCommentPartnersResult
    {
        public int ItemId { get; set; }
        public bool ValidationError { get; set; }
        public List<int> ValidationErrorList { get; set; }
    }
}
