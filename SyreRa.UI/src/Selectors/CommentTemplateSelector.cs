/*
 * Chooses a comment's template by who wrote it: UserTemplate for the current user's comments,
 * OtherUserTemplate for everyone else's, and InvisibleTemplate for any non-Comment item, including
 * null.
 */
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class CommentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UserTemplate { get; set; }
        public DataTemplate OtherUserTemplate { get; set; }
        public DataTemplate InvisibleTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is Comment comment)
            {
                return comment.IsCommentByCurrentUser ? UserTemplate : OtherUserTemplate;
            }

            return InvisibleTemplate;
        }
    }
}
