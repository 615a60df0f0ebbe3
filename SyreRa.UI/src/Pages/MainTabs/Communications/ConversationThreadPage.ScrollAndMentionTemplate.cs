/*
 * Rebinds the comment list and scrolls it to its newest entry, and builds the row template for
 * choosing a user to mention. Each mention row shows one item's description, thumbnail and avatar
 * text, and tapping it sends that item to the view model's selection command.
 */
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {

        /// <summary>
        /// A simple hack to get the listView to scroll to bottom, or at least close to it
        /// </summary>
        private void ScrollToBottom()
        {
            // Clearing the source first makes the list rebind from scratch, so the reassigned
            // Comments collection is laid out again before the scroll.
            CommentsListView.ItemsSource = null;

            CommentsListView.ItemsSource = Model.Comments;

            // Comments holds groups of comments; with no groups both this and lastComment are
            // null.
            var lastGroup = Model.Comments.LastOrDefault();

            var lastComment = lastGroup?.LastOrDefault();

            CommentsListView.ScrollTo(lastComment, lastGroup, Xamarin.Forms.ScrollToPosition.End, false);
        }

        private DataTemplate CreateMentionUserItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var row = new DefaultOneRowDisplay
                {
                    BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"],
                    ShowImageGrid = true,
                    HeightRequest = 60d,
                    ShowDecorationText = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                row.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryOnly);
                row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, new Binding("Description"));
                // The command comes from this page's Model, not from the row's item, while "."
                // passes the item itself as the parameter.
                row.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("Model.MentionUserSelected", source: this));
                row.SetBinding(DefaultOneRowDisplay.CommandParameterProperty, new Binding("."));
                row.SetBinding(DefaultOneRowDisplay.MainImageSourceProperty, new Binding("ThumbnailUrl"));
                row.SetBinding(AutomationIdProperty, new Binding("TypeId"));
                row.SetBinding(DefaultOneRowDisplay.PlaceholderTextProperty, new Binding("AvatarText"));

                // The cell height matches the row's 60 height request.
                return new ViewCell
                {
                    Height = 60d,
                    View = row
                };
            });
        }
    }
}
