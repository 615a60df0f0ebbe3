/*
 * Builds a chat comment row in code: an avatar column on the left and a speech bubble holding a
 * header, the comment text and any file attachments. Because the view binds its BindingContext to
 * itself, paths such as CommentToDisplay or ShowCommentDate are read from this instance's own
 * properties. The avatar column shows only for comments not written by the current user. For that
 * user's comments, the bubble's handle moves to the bottom right. Colors, styles and converters
 * are looked up in Application resources by key, so those resources must be loaded before this
 * view is built.
 */
using SyreRa.Components.Buttons;
using SyreRa.Components.Labels;
using SyreRa.Components.Layouts;
using SyreRa.Components.MarkupExtensions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Chat
{
	public partial class CommentDisplay : ContentView
	{
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(int), typeof(ItemsView), 12, propertyChanged: OnFontSizePropertyChanged);
		/// <summary>
		/// Defaults to false.
		/// </summary>
		public static readonly BindableProperty ToggleVisibilityActionEnabledProperty = BindableProperty.Create(nameof(ToggleVisibilityActionEnabled), typeof(bool), typeof(CommentDisplay), false);
		/// <summary>
		/// Defaults to true, so question and answer marks show unless a caller turns them off.
		/// </summary>
		public static readonly BindableProperty ShowQuestionAnswerProperty = BindableProperty.Create(nameof(ShowQuestionAnswer), typeof(bool), typeof(CommentDisplay), true);
		/// <summary>
		/// Defaults to false.
		/// </summary>
		public static readonly BindableProperty ShowFilesOnlyProperty = BindableProperty.Create(nameof(ShowFilesOnly), typeof(bool), typeof(CommentDisplay), false);

		/// <summary>
		/// InitializeComponent sets this field to this and fills the named parts below; until it
		/// runs, every field here is null.
		/// </summary>
		private CommentDisplay CommentView;
		private Grid CommentGrid;
		private Label UserDateFormatLabel;
		private Grid UserProfilePicGrid;
		private Label PlaceholderTextLabel;
		private CachedImage MainImage;
		private ChatBubbleFrame UserBubble;
		private Label UserDisplayNameLabel;
		private Label OtherUserDisplayNameLabel;
		private ContentButton ToggleVisibilityButton;
		private ItemsStack FileAttachmentStack;

		public bool ToggleVisibilityActionEnabled
		{
			// Bindings and XAML write through SetValue directly, so the extra OnPropertyChanged in
			// these setters runs only when code assigns the property itself.
			get => (bool)GetValue(ToggleVisibilityActionEnabledProperty);
			set
			{
				SetValue(ToggleVisibilityActionEnabledProperty, value);
				OnPropertyChanged();
			}
		}

		public bool ShowQuestionAnswer
		{
			get => (bool)GetValue(ShowQuestionAnswerProperty);
			set
			{
				SetValue(ShowQuestionAnswerProperty, value);
				OnPropertyChanged();
			}
		}

		public bool ShowFilesOnly
		{
			get => (bool)GetValue(ShowFilesOnlyProperty);
			set
			{
				SetValue(ShowFilesOnlyProperty, value);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// When code assigns a changed value, listeners hear FontSize twice. One notification comes
		/// from SetValue and one from OnPropertyChanged, which takes the member name from its
		/// caller.
		/// </summary>
		public int FontSize
		{
			get => (int)GetValue(FontSizeProperty);
			set
			{
				SetValue(FontSizeProperty, value);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Builds the whole view tree in code. The view binds its BindingContext to itself, so
		/// every binding path below resolves against this instance.
		/// </summary>
		private void InitializeComponent()
		{
			var receivedMessageImageTemplate = new DataTemplate(LoadReceivedMessageImageTemplate);
			Resources = new ResourceDictionary
			{
				{ "ReceivedMessageImageTemplate", receivedMessageImageTemplate }
			};

			CommentView = this;
			BackgroundColor = (Color)GetAppResource("PrimaryWhite");
			SetBinding(BindingContextProperty, new Binding(".", source: this));

			// Hidden label holding the user's date format, passed to the date converter
			UserDateFormatLabel = new Label { IsVisible = false };
			Grid.SetColumn(UserDateFormatLabel, 0);
			UserDateFormatLabel.SetBinding(Label.TextProperty, "UserDateFormat");

			// Avatar: initials or profile picture
			PlaceholderTextLabel = new Label
			{
				BackgroundColor = Color.Transparent,
				Style = (Style)GetAppResource("Typo35"),
				VerticalOptions = LayoutOptions.Center,
				AutomationId = "avatarTextDisplay",
				VerticalTextAlignment = TextAlignment.Center
			};
			AbsoluteLayout.SetLayoutBounds(PlaceholderTextLabel, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			AbsoluteLayout.SetLayoutFlags(PlaceholderTextLabel, AbsoluteLayoutFlags.PositionProportional);
			PlaceholderTextLabel.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.UserInfoData.HasProfilePic", converter: (IValueConverter)GetAppResource("BoolToInvertBool")));
			PlaceholderTextLabel.SetBinding(Label.TextProperty, "CommentToDisplay.UserInfoData.AvatarText");

			MainImage = new CachedImage
			{
				AutomationId = "userProfilePicImage",
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.AspectFill,
				CacheType = CacheType.Memory,
				DownsampleToViewSize = false,
				LoadingDelay = 50,
				TransformPlaceholders = true
			};
			AbsoluteLayout.SetLayoutBounds(MainImage, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(MainImage, AbsoluteLayoutFlags.All);
			MainImage.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.UserInfoData.HasProfilePic", converter: (IValueConverter)GetAppResource("NullableBoolToBool")));
			MainImage.SetBinding(CachedImage.SourceProperty, "CommentToDisplay.UserInfoData.PhotoName");
			MainImage.Transformations.Add(new CornersTransformation
			{
				CornersTransformType = CornerTransformType.AllRounded,
				TopRightCornerSize = 8,
				TopLeftCornerSize = 8,
				BottomRightCornerSize = 8,
				BottomLeftCornerSize = 8
			});

			var avatarLayout = new AbsoluteLayout
			{
				HeightRequest = 45,
				WidthRequest = 45,
				MinimumHeightRequest = 45,
				MinimumWidthRequest = 45,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			avatarLayout.Children.Add(PlaceholderTextLabel);
			avatarLayout.Children.Add(MainImage);

			var avatarFrame = new Frame
			{
				CornerRadius = 4,
				HeightRequest = 45,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = (Color)GetAppResource("Color26"),
				Padding = new Thickness(0),
				MinimumHeightRequest = 45,
				MinimumWidthRequest = 45,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 45,
				Content = avatarLayout
			};
			Grid.SetColumn(avatarFrame, 0);

			UserProfilePicGrid = new Grid { VerticalOptions = LayoutOptions.Start };
			Grid.SetColumn(UserProfilePicGrid, 0);
			UserProfilePicGrid.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.IsCommentByCurrentUser", converter: (IValueConverter)GetAppResource("BoolToInvertBool")));
			UserProfilePicGrid.Children.Add(avatarFrame);

			// Header row: author, date or time, visibility toggle, Q/A marks
			UserDisplayNameLabel = new Label
			{
				AutomationId = "userDisplayNameDisplay",
				Text = (string)new TranslateExtension { Key = "You" }.ProvideValue(null),
				Style = (Style)GetAppResource("Typo21"),
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(UserDisplayNameLabel, 0);
			UserDisplayNameLabel.SetBinding(IsVisibleProperty, "CommentToDisplay.IsCommentByCurrentUser");

			OtherUserDisplayNameLabel = new Label
			{
				AutomationId = "otherUserDisplayNameDisplay",
				Style = (Style)GetAppResource("Typo21"),
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(OtherUserDisplayNameLabel, 0);
			OtherUserDisplayNameLabel.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.IsCommentByCurrentUser", converter: (IValueConverter)GetAppResource("BoolToInvertBool")));
			OtherUserDisplayNameLabel.SetBinding(Label.TextProperty, "CommentToDisplay.UserInfoData.DisplayName");

			var commentDateLabel = new Label
			{
				AutomationId = "commentDateTimeDisplay",
				Style = (Style)GetAppResource("Typo22"),
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 0, 10, 0)
			};
			Grid.SetColumn(commentDateLabel, 1);
			commentDateLabel.SetBinding(Label.TextProperty, new Binding("CommentToDisplay.CommentDateTime", converter: (IValueConverter)GetAppResource("CommentDateTimeToUserDateFormatConverter"), converterParameter: UserDateFormatLabel));
			commentDateLabel.SetBinding(IsVisibleProperty, "ShowCommentDate");

			var commentTimeLabel = new Label
			{
				AutomationId = "commentTimeDisplay",
				Style = (Style)GetAppResource("Typo22"),
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 0, 10, 0)
			};
			Grid.SetColumn(commentTimeLabel, 2);
			commentTimeLabel.SetBinding(Label.TextProperty, new Binding("CommentToDisplay.CommentDateTime", converter: (IValueConverter)GetAppResource("DateTimeToPrettyTime")));
			commentTimeLabel.SetBinding(IsVisibleProperty, new Binding("ShowCommentDate", converter: (IValueConverter)GetAppResource("BoolToInvertBool")));

			var clientVisibilityImage = new Xamarin.Forms.Image
			{
				WidthRequest = 20,
				AutomationId = "clientVisibilityImage"
			};
			clientVisibilityImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("CommentToDisplay.IsVisibleToClient", converter: (IValueConverter)GetAppResource("VisibleToClientToImage")));

			var partnerVisibilityImage = new Xamarin.Forms.Image
			{
				WidthRequest = 20,
				AutomationId = "partnerVisibilityImage"
			};
			partnerVisibilityImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("CommentToDisplay.IsVisibleToPartner", converter: (IValueConverter)GetAppResource("VisibleToPartnersToImage")));

			var visibilityStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 4
			};
			visibilityStack.Children.Add(clientVisibilityImage);
			visibilityStack.Children.Add(partnerVisibilityImage);

			ToggleVisibilityButton = new ContentButton
			{
				AutomationId = "toggleVisibilityAction",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				WidthRequest = 46,
				InnerContext = visibilityStack
			};
			Grid.SetColumn(ToggleVisibilityButton, 3);
			ToggleVisibilityButton.SetBinding(ContentButton.CommandProperty, "ToggleCommentVisibilityCommand");
			ToggleVisibilityButton.SetBinding(ContentButton.CommandParameterProperty, "CommentToDisplay");
			ToggleVisibilityButton.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay", converter: (IValueConverter)GetAppResource("QACommentToTrue")));

			var questionLabel = new Label
			{
				Text = "Q",
				AutomationId = "isQuestionDisplay",
				Style = (Style)GetAppResource("Typo21")
			};
			questionLabel.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.IsQuestion", converter: (IValueConverter)GetAppResource("NullableBoolToBool")));

			var answerLabel = new Label
			{
				Text = "A",
				AutomationId = "isAnswerDisplay",
				Style = (Style)GetAppResource("Typo21")
			};
			answerLabel.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.IsAnswer", converter: (IValueConverter)GetAppResource("NullableBoolToBool")));

			var questionAnswerGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetColumn(questionAnswerGrid, 2);
			questionAnswerGrid.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.CommentTypeId", converter: (IValueConverter)GetAppResource("QuestionToTrue")));
			questionAnswerGrid.Children.Add(questionLabel);
			questionAnswerGrid.Children.Add(answerLabel);

			var headerGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			headerGrid.Children.Add(UserDisplayNameLabel);
			headerGrid.Children.Add(OtherUserDisplayNameLabel);
			headerGrid.Children.Add(commentDateLabel);
			headerGrid.Children.Add(commentTimeLabel);
			headerGrid.Children.Add(ToggleVisibilityButton);
			headerGrid.Children.Add(questionAnswerGrid);

			// Comment text
			var commentTextLabel = new ChatTextLabel
			{
				AutomationId = "commentTextDisplay",
				Style = (Style)GetAppResource("HtmlAttributedTextStyle"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				Margin = new Thickness(0)
			};
			Grid.SetRow(commentTextLabel, 1);
			commentTextLabel.SetBinding(ChatTextLabel.ChatTextProperty, "CommentToDisplay.CommentText");
			commentTextLabel.SetBinding(ChatTextLabel.MentionListProperty, "CommentToDisplay.MentionList");
			commentTextLabel.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.CommentText", converter: (IValueConverter)GetAppResource("StringHasValueToTrue")));

			// File attachments
			FileAttachmentStack = new ItemsStack
			{
				Orientation = StackOrientation.Vertical,
				ItemTemplate = receivedMessageImageTemplate,
				Spacing = 1,
				Margin = new Thickness(0)
			};
			Grid.SetRow(FileAttachmentStack, 2);
			FileAttachmentStack.SetBinding(IsVisibleProperty, new Binding("CommentToDisplay.FileAttachmentList", converter: (IValueConverter)GetAppResource("EnumerableHasAnyToTrue")));
			FileAttachmentStack.SetBinding(ItemsStack.ItemsSourceProperty, "CommentToDisplay.FileAttachmentList");
			FileAttachmentStack.SetBinding(ItemsStack.ItemSelectedCommandProperty, "CommentAttachmentSelectedCommand");

			var bubbleGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				Margin = Device.RuntimePlatform == Device.iOS
					? new Thickness(10, 0, 12, 12)
					: Device.RuntimePlatform == Device.Android
						? new Thickness(10, 0, 10, 10)
						: default(Thickness),
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(32) },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			bubbleGrid.Children.Add(headerGrid);
			bubbleGrid.Children.Add(commentTextLabel);
			bubbleGrid.Children.Add(FileAttachmentStack);

			UserBubble = new ChatBubbleFrame
			{
				InnerColor = (Color)GetAppResource("Gray25"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				Content = bubbleGrid
			};
			UserBubble.SetValue(ChatBubbleFrame.CornerRadiusProperty, 10f);
			UserBubble.SetValue(ChatBubbleFrame.HandleLengthProperty, 7f);
			Grid.SetColumn(UserBubble, 1);
			UserBubble.SetBinding(ChatBubbleFrame.HandleIsBottomRightProperty, "CommentToDisplay.IsCommentByCurrentUser");

			var bubbleHost = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Content = UserBubble
			};
			Grid.SetColumn(bubbleHost, 1);

			CommentGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness(10, 10, 12, 10),
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(42) },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			CommentGrid.Children.Add(UserDateFormatLabel);
			CommentGrid.Children.Add(UserProfilePicGrid);
			CommentGrid.Children.Add(bubbleHost);

			Content = CommentGrid;
		}

		private static void OnFontSizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
		}

		private static object GetAppResource(string key)
		{
			// Application.Current must already be set. A missing key makes the ResourceDictionary
			// indexer throw KeyNotFoundException instead of returning null.
			return Application.Current.Resources[key];
		}
	}
}
