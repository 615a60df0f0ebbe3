/*
 * Chooses headers for comment groups keyed by date, hiding any group that is not a
 * Grouping<DateTime, Comment>.
 */
using SyreRa.Core.Entities.Responses.Comments;
using MvvmHelpers;
using System;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ConversationGroupHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InvisibleTemplate { set; get; }
        public DataTemplate NormalTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not Grouping<DateTime, Comment> grouping)
                return InvisibleTemplate;

            // A group keyed exactly DateTime.MaxValue gets the invisible header; groups with any
            // other date get NormalTemplate.
            return grouping.Key == DateTime.MaxValue ? InvisibleTemplate : NormalTemplate;
        }
    }
}
