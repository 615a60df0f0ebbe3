/*
 * Turns a chat message and a list of mentioned users into HTML-style markup for the label's Text.
 * Setting ChatText or MentionList raises a property change. OnPropertyChanged catches it and calls
 * UpdateTextWithAtMentions, which rebuilds Text from both values. The rebuild HTML-encodes the
 * message, turns line breaks into <br/> and wraps each "@name" in <strong>.
 */
using System.Collections.Generic;
using System.Net;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;

namespace SyreRa.Components.Labels
{
    public class ChatTextLabel : Label
    {
        /// <summary>
        /// Holds the users mentioned in ChatText; the default is a null list, and each entry's
        /// UserDisplayName is what gets bolded.
        /// </summary>
        public static readonly BindableProperty MentionListProperty =
           BindableProperty.Create(propertyName: nameof(MentionList), returnType: typeof(List<CommentMention>), typeof(ChatTextLabel), default(List<CommentMention>), BindingMode.TwoWay);

        public static readonly BindableProperty ChatTextProperty =
            BindableProperty.Create(propertyName: nameof(ChatText), returnType: typeof(string), typeof(ChatTextLabel), default(string), BindingMode.TwoWay);

        public string ChatText
        {
            get => (string)GetValue(ChatTextProperty);
            set
            {
                SetValue(ChatTextProperty, value);
                // Bindings write through SetValue directly, not through this setter, so for them
                // the rebuild comes from the change notification that SetValue itself raises.
                OnPropertyChanged(nameof(ChatText));
            }
        }

        public List<CommentMention> MentionList
        {
            get => (List<CommentMention>)GetValue(MentionListProperty);
            set
            {
                SetValue(MentionListProperty, value);
                OnPropertyChanged(nameof(MentionList));
            }
        }

        /// <summary>
        /// Text is rebuilt only when the property that changed is
        /// ChatText or MentionList.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call runs first, so PropertyChanged listeners are notified before Text is
            // rebuilt.
            base.OnPropertyChanged(propertyName);
            if (StringExtensions.IsNotBlank(propertyName) && (propertyName == nameof(ChatText) || propertyName == nameof(MentionList)))
            {
                UpdateTextWithAtMentions();
            }
        }

        private void UpdateTextWithAtMentions()
        {
            // Text with no visible content is passed through unchanged and skips encoding.
            if (StringExtensions.IsBlank(ChatText))
            {
                Text = ChatText;
                return;
            }
            // Encoding comes before any tags are inserted, so markup typed by the user shows as
            // text. For example, "a<b" becomes "a&lt;b".
            var finalText = WebUtility.HtmlEncode(ChatText);
            // "\r\n" must be replaced before "\n"; in the other order a Windows line break would
            // leave "\r<br/>".
            finalText = finalText.Replace("\r\n", "<br/>").Replace("\n", "<br/>");
            if (MentionList.IsEmpty())
            {
                Text = finalText;
                return;
            }

            foreach (var mention in MentionList!)
            {
                // The name is encoded the same way as the message so it can match. For example,
                // "A&B" is found as "@A&amp;B". Every occurrence of the name is bolded.
                var mentionedUser = WebUtility.HtmlEncode(mention.UserDisplayName);
                finalText = finalText.Replace($"@{mentionedUser}", $"<strong>@{mentionedUser}</strong>");
            }

            // Setting Text raises a change named Text, which OnPropertyChanged ignores, so this
            // assignment does not trigger another rebuild.
            Text = finalText;
        }
    }
}
