/*
 * Builds in code the list cell for a comment written by the current user. It has a header with
 * "You", the comment time, visibility icons and Q/A flags, then the comment text and attachment
 * images, all inside a chat bubble. Values in the cell bind to the row's comment item. The two
 * commands bind to the page's Model through the page element found by name. Every style,
 * converter, color and template comes from FindTemplateResource, which checks page resources, then
 * application resources, and throws if neither has the key.
 */
using System.Collections.Generic;
using Xamarin.Forms;

using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.Components.Buttons;
using SyreRa.Components.Chat;
using SyreRa.Components.Labels;
using SyreRa.Components.Layouts;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
	public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
	{
		/// <summary>
		/// Returns a new ViewCell on each call, so every row gets its own views and bindings.
		/// </summary>
		object LoadDataTemplate()
		{
			// Bindings that use this as their source resolve "Model." paths against the page
			// rather than against the row's comment item.
			var pageReference = FindByName("ConversationThreadContentPage");

			var displayNameLabel = new Label
			{
				//The name to show
				StyleId = "CurrentUserDisplayName",
				Text = "You",
				Style = (Style)FindTemplateResource("Typo21"),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			var dateTimeLabel = new Label
			{
				//The date and time to show
				Style = (Style)FindTemplateResource("Typo22"),
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 0, 10, 0)
			};
			// The path is relative to the comment item, and the converter turns CommentDateTime
			// into the displayed text.
			dateTimeLabel.SetBinding(Label.TextProperty, new Binding("CommentDateTime", converter: (IValueConverter)FindTemplateResource("DateTimeToPrettyTime")));
			// Column 1 is the Star column, so the date takes the width left after the name and
			// column 2.
			Grid.SetColumn(dateTimeLabel, 1);

			// Render this to the user "visible to client"
			var visibleToClientImage = new Xamarin.Forms.Image { WidthRequest = 20 };
			visibleToClientImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("IsVisibleToClient", converter: (IValueConverter)FindTemplateResource("VisibleToClientToImage")));

			// Render this to the user "visible to partner"
			var visibleToPartnerImage = new Xamarin.Forms.Image { WidthRequest = 20 };
			visibleToPartnerImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("IsVisibleToPartner", converter: (IValueConverter)FindTemplateResource("VisibleToPartnersToImage")));

			var visibilityButton = new ContentButton
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				WidthRequest = 46,
				InnerContext = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 4,
					Children =
					{
						visibleToClientImage,
						visibleToPartnerImage
					}
				}
			};
			// The command comes from the page's Model, while the parameter below is the whole
			// comment item (path "."), so the command receives the comment that was tapped.
			visibilityButton.SetBinding(ContentButton.CommandProperty, new Binding("Model.NavigateToCommentVisibility", source: pageReference));
			// Visibility is derived from the whole item through the QACommentToTrue converter, not
			// from a single property.
			visibilityButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("QACommentToTrue")));
			visibilityButton.SetBinding(ContentButton.CommandParameterProperty, new Binding("."));
			// The button shares column 2 with questionAnswerFlags, and each one's visibility is
			// bound separately by its own converter.
			Grid.SetColumn(visibilityButton, 2);

			var questionLabel = new Label
			{
				Text = "Q",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Style = (Style)FindTemplateResource("Typo21")
			};
			// The Q and A labels get no row or column, so both sit in the same cell of
			// questionAnswerFlags and overlap if both are visible.
			questionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsQuestion", converter: (IValueConverter)FindTemplateResource("NullableBoolToBool")));

			var answerLabel = new Label
			{
				Text = "A",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Style = (Style)FindTemplateResource("Typo21")
			};
			answerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAnswer", converter: (IValueConverter)FindTemplateResource("NullableBoolToBool")));

			//Q/A flags
			var questionAnswerFlags = new Grid
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Children =
				{
					questionLabel,
					answerLabel
				}
			};
			// The whole flag group is shown or hidden from CType through the QuestionToTrue
			// converter, whatever IsQuestion and IsAnswer say.
			questionAnswerFlags.SetBinding(VisualElement.IsVisibleProperty, new Binding("CType", converter: (IValueConverter)FindTemplateResource("QuestionToTrue")));
			Grid.SetColumn(questionAnswerFlags, 2);

			// Auto, Star, Auto: the name and the right-hand controls size to their content, and
			// the date fills the middle.
			var headerGrid = new Grid
			{
				HeightRequest = 32,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				},
				Children =
				{
					displayNameLabel,
					dateTimeLabel,
					visibilityButton,
					questionAnswerFlags
				}
			};
			Grid.SetRow(headerGrid, 0);

			var commentTextLabel = new ChatTextLabel
			{
				Style = (Style)FindTemplateResource("HtmlAttributedTextStyle"),
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				Margin = new Thickness(0)
			};
			commentTextLabel.SetBinding(ChatTextLabel.MentionListProperty, new Binding("MentionList"));
			commentTextLabel.SetBinding(ChatTextLabel.ChatTextProperty, new Binding("CommentText"));
			// The label is hidden when the converter reports no text, and its Auto row then takes
			// no height.
			commentTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CommentText", converter: (IValueConverter)FindTemplateResource("StringHasValueToTrue")));
			Grid.SetRow(commentTextLabel, 1);

			var attachmentImages = new ItemsStack
			{
				StyleId = "UserCommentTemplateImages",
				Spacing = 1,
				Orientation = StackOrientation.Vertical,
				ItemTemplate = (DataTemplate)FindTemplateResource("ReceivedMessageImageTemplate"),
				Margin = new Thickness(0)
			};
			// The ItemsStack is hidden when the converter finds no attachments, and selecting an
			// image runs the page's CommentAttachmentSelected command.
			attachmentImages.SetBinding(VisualElement.IsVisibleProperty, new Binding("FileAttachmentList", converter: (IValueConverter)FindTemplateResource("EnumerableHasAnyToTrue")));
			attachmentImages.SetBinding(ItemsStack.ItemsSourceProperty, new Binding("FileAttachmentList"));
			attachmentImages.SetBinding(ItemsStack.ItemSelectedCommandProperty, new Binding("Model.CommentAttachmentSelected", source: pageReference));
			Grid.SetRow(attachmentImages, 2);

			// The Thickness strings are left, top, right, bottom, so iOS gets 12 on the right and
			// 6 at the bottom, while Android gets 10 on the right and 10 at the bottom.
			var contentGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				Margin = new OnPlatform<Thickness>
				{
					Platforms =
					{
						new On { Platform = new List<string> { "iOS" }, Value = "10,0,12,6" },
						new On { Platform = new List<string> { "Android" }, Value = "10,0,10,10" }
					}
				},
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				Children =
				{
					headerGrid,
					commentTextLabel,
					attachmentImages
				}
			};

			// HandleIsBottomRight places the bubble's 7-unit handle at the bottom right.
			var bubble = new ChatBubbleFrame
			{
				StyleId = "CurrentUserBubble",
				HandleIsBottomRight = true,
				InnerColor = (Color)FindTemplateResource("Gray25"),
				CornerRadius = 10,
				HandleLength = 7,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness(0),
				Content = contentGrid
			};

			// The inner margin of 85 on the left and 44 on the right sets the bubble's horizontal
			// offset within the row.
			return new ViewCell
			{
				View = new ContentView
				{
					Content = new ContentView
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
						Margin = new Thickness(85, 10, 44, 10),
						Content = bubble
					}
				}
			};
		}

		/// <summary>
		/// Page resources are searched first, so a page entry overrides an application entry with
		/// the same key. A key found in neither throws KeyNotFoundException while the cell is being
		/// built.
		/// </summary>
		object FindTemplateResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			// The null-conditional skips the application lookup when there is no current
			// Application or it has no resource dictionary.
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;

			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
