/*
 * Builds, in code, the list cell that shows a comment from another user in a conversation thread,
 * and handles taps on a quoted comment by scrolling to it. The cell is a two-column grid: a fixed
 * avatar column on the left and a bubble on the right. The bubble has a header row (name, date,
 * visibility or Q/A marker), then the comment text, then attachments. Data bindings resolve
 * against the cell's binding context, the comment item, while the two commands bind to Model on
 * the page itself through source: this. Styles, colors, templates and converters come from
 * FindStaticResource, which looks in the page's resources before the application's.
 */
using System;
using SyreRa.Components.Buttons;
using SyreRa.Components.Chat;
using SyreRa.Components.Labels;
using SyreRa.Components.Layouts;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Events;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel> {

        public ConversationThreadPage(IConversationThreadPageViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// Event handler for a tapped quote, so it is async void; it awaits the page's
        /// ScrollToAsync with the quoted comment's id, moving the list to that earlier comment.
        /// </summary>
        async void QuoteTap(object? sender, SyreRa.UI.Entities.Events.CommentQuotedTappedEventArgs e)
        {
            await this.ScrollToAsync(e.QuotedCommentId);
        }

        /// <summary>
        /// Returns a new ViewCell on every call and sets no BindingContext itself, so every
        /// relative binding below takes its value from whatever item the list assigns to the cell.
        /// </summary>
        ViewCell CreateOtherUserCommentCell()
        {
            // The 42 right margin leaves empty space on the right side of each bubble, and the 30
            // left margin insets the avatar.
            var rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(30, 10, 42, 10),
            };
            // The avatar column is fixed at 42 wide and the bubble column takes all remaining
            // width.
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(42) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Avatar
            var avatarGrid = new Grid { VerticalOptions = LayoutOptions.Start };
            var avatarFrame = new Frame
            {
                CornerRadius = 4,
                HeightRequest = 45,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)FindStaticResource("Color26"),
                Padding = new Thickness(0),
                MinimumHeightRequest = 45,
                MinimumWidthRequest = 45,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 45,
            };
            Grid.SetColumn(avatarFrame, 0);

            var avatarLayout = new AbsoluteLayout
            {
                HeightRequest = 45,
                WidthRequest = 45,
                MinimumHeightRequest = 45,
                MinimumWidthRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var placeholderTextLabel = new Label
            {
                StyleId = "PlaceholderTextLabel",
                BackgroundColor = Color.Transparent,
                Style = (Style)FindStaticResource("Typo35"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            // Proportional position 0.5,0.5 with size -1,-1 centers the label in the 45x45 layout
            // at its own natural size.
            AbsoluteLayout.SetLayoutBounds(placeholderTextLabel, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(placeholderTextLabel, AbsoluteLayoutFlags.PositionProportional);
            // Visibility is driven by HasProfilePic through BoolToInvertBool here and through
            // NullableBoolToBool on the image, so one flag switches between the initials text and
            // the photo.
            placeholderTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("UserInfoData.HasProfilePic", converter: (IValueConverter)FindStaticResource("BoolToInvertBool")));
            placeholderTextLabel.SetBinding(Label.TextProperty, "UserInfoData.AvatarText");
            avatarLayout.Children.Add(placeholderTextLabel);

            // CacheType.Memory keeps loaded avatars in the in-memory cache only;
            // DownsampleToViewSize false decodes the image at full size, LoadingDelay waits 50 ms
            // before loading, and TransformPlaceholders applies the corner rounding to placeholder
            // images as well.
            var mainImage = new CachedImage
            {
                StyleId = "MainImage",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                CacheType = CacheType.Memory,
                DownsampleToViewSize = false,
                LoadingDelay = 50,
                TransformPlaceholders = true,
            };
            // Flags All makes the bounds 0,0,1,1 proportional, so the photo fills the whole 45x45
            // layout.
            AbsoluteLayout.SetLayoutBounds(mainImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainImage, AbsoluteLayoutFlags.All);
            mainImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("UserInfoData.HasProfilePic", converter: (IValueConverter)FindStaticResource("NullableBoolToBool")));
            mainImage.SetBinding(CachedImage.SourceProperty, "UserInfoData.PhotoName");
            // Rounds all four corners of the bitmap itself by 8, since the image is clipped by
            // this transformation and not by the frame's 4 corner radius.
            mainImage.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.AllRounded,
                TopRightCornerSize = 8,
                TopLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                BottomLeftCornerSize = 8,
            });
            // Added after the placeholder label, so when both are visible the photo draws on top.
            avatarLayout.Children.Add(mainImage);

            avatarFrame.Content = avatarLayout;
            avatarGrid.Children.Add(avatarFrame);
            rootGrid.Children.Add(avatarGrid);

            // Bubble
            var bubbleContainer = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            Grid.SetColumn(bubbleContainer, 1);

            var otherUserBubble = new ChatBubbleFrame
            {
                StyleId = "OtherUserBubble",
                InnerColor = (Color)FindStaticResource("Gray25"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
            };
            // These values are set through SetValue after construction: HandleIsBottomRight false
            // places the bubble's handle away from the bottom-right corner, with a 10 corner
            // radius and a 7 long handle.
            otherUserBubble.SetValue(ChatBubbleFrame.HandleIsBottomRightProperty, false);
            otherUserBubble.SetValue(ChatBubbleFrame.CornerRadiusProperty, 10f);
            otherUserBubble.SetValue(ChatBubbleFrame.HandleLengthProperty, 7f);
            Grid.SetColumn(otherUserBubble, 1);

            var bodyGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
            };
            // Only iOS and Android get an inner margin; on any other platform bodyGrid keeps a
            // zero margin.
            if (Device.RuntimePlatform == Device.iOS)
                bodyGrid.Margin = new Thickness(10, 0, 12, 12);
            else if (Device.RuntimePlatform == Device.Android)
                bodyGrid.Margin = new Thickness(10, 0, 10, 10);
            // The header row is fixed at 32; the text and attachment rows are Auto, so a hidden
            // text label or attachment list takes no height.
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32) });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            var headerGrid = new Grid();
            // The name column takes leftover width; the date and column 2 size to content. Both
            // the visibility button and the Q/A marker are placed in column 2 and overlap there,
            // each shown or hidden by its own binding.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Tail truncation lets a long name shrink with an ellipsis instead of pushing the date
            // and markers out of the row.
            var otherUserDisplayName = new Label
            {
                StyleId = "OtherUserDisplayName",
                Style = (Style)FindStaticResource("Typo21"),
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
            };
            otherUserDisplayName.SetBinding(Label.TextProperty, "UserInfoData.DisplayName");
            headerGrid.Children.Add(otherUserDisplayName);

            var dateLabel = new Label
            {
                Style = (Style)FindStaticResource("Typo22"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 0, 10, 0),
            };
            // The raw CommentDateTime goes through the DateTimeToPrettyTime converter before
            // display.
            dateLabel.SetBinding(Label.TextProperty, new Binding("CommentDateTime", converter: (IValueConverter)FindStaticResource("DateTimeToPrettyTime")));
            Grid.SetColumn(dateLabel, 1);
            headerGrid.Children.Add(dateLabel);

            var visibilityButton = new ContentButton
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 46,
            };
            // The command comes from the page's view model, while CommandParameter "." passes the
            // comment item itself, so the command receives the specific comment that was tapped.
            visibilityButton.SetBinding(ContentButton.CommandProperty, new Binding("Model.NavigateToCommentVisibility", source: this));
            // Binding to "." hands the whole comment to QACommentToTrue, so visibility depends on
            // the item as a whole, not on a single property.
            visibilityButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("QACommentToTrue")));
            visibilityButton.SetBinding(ContentButton.CommandParameterProperty, ".");
            Grid.SetColumn(visibilityButton, 2);

            var visibilityIcons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
            };
            // Each icon is 20 wide with Spacing 4 between them; the client and partner flags are
            // turned into image sources by their converters.
            var clientVisibilityImage = new Xamarin.Forms.Image { WidthRequest = 20 };
            clientVisibilityImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("IsVisibleToClient", converter: (IValueConverter)FindStaticResource("VisibleToClientToImage")));
            visibilityIcons.Children.Add(clientVisibilityImage);
            var partnerVisibilityImage = new Xamarin.Forms.Image { WidthRequest = 20 };
            partnerVisibilityImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("IsVisibleToPartner", converter: (IValueConverter)FindStaticResource("VisibleToPartnersToImage")));
            visibilityIcons.Children.Add(partnerVisibilityImage);
            visibilityButton.InnerContext = visibilityIcons;
            headerGrid.Children.Add(visibilityButton);

            var questionAnswerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
            };
            Grid.SetColumn(questionAnswerGrid, 2);
            // The Q/A marker shows based on CommentType; inside it the Q and A labels share the
            // same cell and each shows from its own nullable flag.
            questionAnswerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CommentType", converter: (IValueConverter)FindStaticResource("QuestionToTrue")));

            var questionLabel = new Label
            {
                Text = "Q",
                Style = (Style)FindStaticResource("Typo21"),
            };
            questionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsQuestion", converter: (IValueConverter)FindStaticResource("NullableBoolToBool")));
            questionAnswerGrid.Children.Add(questionLabel);

            var answerLabel = new Label
            {
                Text = "A",
                Style = (Style)FindStaticResource("Typo21"),
            };
            answerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAnswer", converter: (IValueConverter)FindStaticResource("NullableBoolToBool")));
            questionAnswerGrid.Children.Add(answerLabel);

            headerGrid.Children.Add(questionAnswerGrid);
            bodyGrid.Children.Add(headerGrid);

            // Text
            var commentTextLabel = new ChatTextLabel
            {
                Style = (Style)FindStaticResource("HtmlAttributedTextStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(0),
            };
            // MentionList and CommentText are bound separately to the label, which renders the
            // chat text with the HtmlAttributedTextStyle.
            commentTextLabel.SetBinding(ChatTextLabel.MentionListProperty, "MentionList");
            commentTextLabel.SetBinding(ChatTextLabel.ChatTextProperty, "CommentText");
            // StringHasValueToTrue hides the label when there is no text, so a comment with only
            // attachments leaves the Auto text row at zero height.
            commentTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CommentText", converter: (IValueConverter)FindStaticResource("StringHasValueToTrue")));
            Grid.SetRow(commentTextLabel, 1);
            bodyGrid.Children.Add(commentTextLabel);

            // Attachments
            var attachmentsStack = new ItemsStack
            {
                Orientation = StackOrientation.Vertical,
                ItemTemplate = (DataTemplate)FindStaticResource("ReceivedMessageImageTemplate"),
                Spacing = 1,
                Margin = new Thickness(0),
            };
            Grid.SetRow(attachmentsStack, 2);
            // The list is shown only when EnumerableHasAnyToTrue reports items, and each
            // attachment is rendered with the ReceivedMessageImageTemplate.
            attachmentsStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("FileAttachmentList", converter: (IValueConverter)FindStaticResource("EnumerableHasAnyToTrue")));
            attachmentsStack.SetBinding(ItemsStack.ItemsSourceProperty, "FileAttachmentList");
            // Selection goes to the page view model's CommentAttachmentSelected command, bound
            // with source: this just like the visibility command.
            attachmentsStack.SetBinding(ItemsStack.ItemSelectedCommandProperty, new Binding("Model.CommentAttachmentSelected", source: this));
            bodyGrid.Children.Add(attachmentsStack);

            otherUserBubble.Content = bodyGrid;
            bubbleContainer.Content = otherUserBubble;
            rootGrid.Children.Add(bubbleContainer);

            var cellContent = new ContentView { Content = rootGrid };
            return new ViewCell { View = cellContent };
        }

        /// <summary>
        /// Looks in the page's own Resources first, then in Application.Current.Resources, and
        /// skips any dictionary that is null. It returns null when the key exists in neither.
        /// Callers cast the result directly, so a missing Color key fails at the (Color) cast,
        /// because null cannot be unboxed to a value type, while a missing Style or converter key
        /// simply leaves a null value.
        /// </summary>
        object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
