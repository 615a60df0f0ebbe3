using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// The grouped list of a conversation's comments, which can scroll to a comment by its place
    /// in its group.
    /// </summary>
    public class CommentListView : ListView
    {
        /// <summary>
        /// Creates the list with recycled cells, as the conversation page uses it.
        /// </summary>
        public CommentListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }

        /// <summary>
        /// Scrolls to comment commentIndex of group groupIndex of the grouped ItemsSource, its end
        /// aligned with the end of the list. Indexes outside the groups do nothing.
        /// </summary>
        public void ScrollToComment(int commentIndex, int groupIndex)
        {
            var group = ItemsSource?.Cast<object>().ElementAtOrDefault(groupIndex);
            var comment = (group as IEnumerable)?.Cast<object>().ElementAtOrDefault(commentIndex);

            if (comment == null)
                return;

            ScrollTo(comment, group, ScrollToPosition.End, false);
        }
    }
}
