/*
 * Builds the new-message page in code as a two-row grid. The conversation list fills the top row,
 * and an auto-sized input zone below holds the mention list, the visibility button, the camera
 * button, the image strip and the editor. Every binding path resolves against the view model
 * through the bound Model, and lookups go through GetStaticResource and Translate.
 */
using SyreRa.Components.Behaviors;
using SyreRa.Components.Buttons;
using SyreRa.Components.DataEntry;
using SyreRa.Components.Effects;
using SyreRa.Components.Layouts;
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.NewMessage;

public partial class ComposeNewMessagePage : ScrollableListContentPage<IComposeNewMessagePageViewModel>
{
    /// <summary>
    /// Builds the page in code; the two DataTemplates go into Resources before any
    /// GetStaticResource call, so page-level keys shadow application keys. SendButton starts hidden
    /// and shows only while IsMessageValid is true.
    /// </summary>
    private void InitializeComponent()
    {
        ComposeNewMessageContentPage = this;
        StyleId = "ComposeNewMessageContentPage";

        var sendMessageImageTemplate = CreateAttachedImageTemplate();
        var mentionUserTemplate = CreateMentionUserItemTemplate();
        Resources = new ResourceDictionary
        {
            { "SendMessageImageTemplate", sendMessageImageTemplate },
            { "MentionUserTemplate", mentionUserTemplate }
        };

        SetBinding(BindingContextProperty, new Binding("Model", source: this));
        Title = Translate("NewMessage");

        var hintLabel = new Label
        {
            Text = "Begin typing to send a \"Message\" or select an item to \"Comment\" on that item",
            Margin = new Thickness(10, 0, 10, 6),
            HorizontalTextAlignment = TextAlignment.Center,
            Style = GetStaticResource<Style>("Typo30"),
            LineBreakMode = LineBreakMode.WordWrap
        };
        hintLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("CurrentUserType", converter: GetStaticResource<IValueConverter>("ContractorOrClientToTrue")));

        var conversationListView = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            ItemTemplate = GetStaticResource<DataTemplate>("MessageListViewItemTemplate"),
            Style = GetStaticResource<Style>("DefaultListViewStyle"),
            BackgroundColor = GetStaticResource<Color>("PrimaryWhite")
        };
        conversationListView.SetBinding(ListView.ItemsSourceProperty, "MenuItems");
        conversationListView.Effects.Add(new DisabledScrollEffect());

        var itemTappedBehavior = new EventToCommandBehavior
        {
            EventArgsConverter = GetStaticResource<IValueConverter>("ItemTappedEventArgsConverter")
        };
        itemTappedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemTapped");
        itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateToMoreConversations");
        conversationListView.Behaviors.Add(itemTappedBehavior);

        var conversationStack = new StackLayout
        {
            Padding = new Thickness(0, 6, 0, 0),
            BackgroundColor = GetStaticResource<Color>("PrimaryWhite"),
            Children = { hintLabel, conversationListView }
        };
        Grid.SetRow(conversationStack, 0);

        InputZone = new StackLayout
        {
            StyleId = "InputZone",
            BackgroundColor = GetStaticResource<Color>("PrimaryWhite"),
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(8) : new Thickness()
        };
        Grid.SetRow(InputZone, 1);
        InputZone.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("CurrentUserType", converter: GetStaticResource<IValueConverter>("ContractorOrClientToTrue")));

        InputZone.Children.Add(new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = GetStaticResource<Color>("Color26")
        });

        MentionUserListView = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            StyleId = "MentionUserListView",
            AutomationId = "oneRowDisplayGenericList",
            HasUnevenRows = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowHeight = 60,
            IsVisible = true,
            IsGroupingEnabled = false,
            Style = GetStaticResource<Style>("DefaultListViewStyle"),
            IsPullToRefreshEnabled = false,
            ItemTemplate = mentionUserTemplate
        };
        MentionUserListView.SetBinding(ListView.ItemsSourceProperty, "MentionUsers");

        MentionUsersFrame = new Frame
        {
            StyleId = "MentionUsersFrame",
            HasShadow = true,
            Padding = new Thickness(1),
            Margin = new Thickness(5, 0, 5, 0),
            BorderColor = Color.Gray,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            CornerRadius = 3,
            Content = MentionUserListView
        };
        InputZone.Children.Add(MentionUsersFrame);

        var clientVisibilityImage = new Image
        {
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20
        };
        clientVisibilityImage.SetBinding(Image.SourceProperty,
            new Binding("IsNewMessageVisibleToClient", converter: GetStaticResource<IValueConverter>("VisibleToClientToImage")));

        var partnerVisibilityImage = new Image
        {
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20
        };
        partnerVisibilityImage.SetBinding(Image.SourceProperty,
            new Binding("IsNewMessageVisibleToPartner", converter: GetStaticResource<IValueConverter>("VisibleToPartnersToImage")));

        var visibilityButton = new ContentButton
        {
            HeightRequest = 28,
            InnerContext = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 4,
                Margin = new Thickness(0, 0, 15, 0),
                Children = { clientVisibilityImage, partnerVisibilityImage }
            }
        };
        visibilityButton.SetBinding(ContentButton.CommandProperty, "NavigateToVisibilityPage");
        InputZone.Children.Add(visibilityButton);

        BottomStackLayout = new StackLayout
        {
            StyleId = "BottomStackLayout",
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(14, 0, 15, 0)
        };

        CameraButton = new Button
        {
            StyleId = "CameraButton",
            Image = "Camera.png",
            BackgroundColor = GetStaticResource<Color>("PrimaryWhite"),
            WidthRequest = 25,
            HeightRequest = 27,
            Margin = new Thickness(0, 0, 0, 10),
            VerticalOptions = LayoutOptions.Center
        };
        CameraButton.SetBinding(Button.CommandProperty, "AddImage");
        BottomStackLayout.Children.Add(CameraButton);

        var imagesStack = new ItemsStack
        {
            Orientation = StackOrientation.Horizontal,
            ItemTemplate = sendMessageImageTemplate,
            Padding = new Thickness(10)
        };
        imagesStack.SetBinding(ItemsStack.ItemsSourceProperty, "Images");

        var imagesScrollView = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            Content = imagesStack
        };
        imagesScrollView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("Images", converter: GetStaticResource<IValueConverter>("EnumerableHasAnyToTrue")));

        MessageEditor = new ChatEditor
        {
            StyleId = "MessageEditor",
            Keyboard = Keyboard.Text,
            AutomationId = "messageEditorEntry",
            Placeholder = Translate("WriteAMessage"),
            PlaceholderColor = GetStaticResource<Color>("PlaceholderGray"),
            Style = GetStaticResource<Style>("NewMessageEntryStyle"),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetColumn(MessageEditor, 0);
        MessageEditor.SetBinding(Editor.TextProperty, "MessageText");
        MessageEditor.SetBinding(ChatEditor.SearchMentionUsersCommandProperty, "SearchMentionUsers");
        MessageEditor.SetBinding(ChatEditor.ResetMentionUsersCommandProperty, "ResetMentionUsers");
        MessageEditor.SetBinding(ChatEditor.IsMentioningInProgressProperty, "IsMentioningInProgress");
        MessageEditor.SetBinding(ChatEditor.MentioningStartPositionProperty, "MentioningStartPosition");
        MessageEditor.SetBinding(ChatEditor.InitialMentionUserListProperty, "InitialMentionUsers");

        SendButton = new Button
        {
            StyleId = "SendButton",
            IsVisible = false,
            HeightRequest = 35,
            WidthRequest = 35,
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(4),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            ImageSource = "ButtonSend.png"
        };
        SendButton.SetBinding(Button.CommandProperty, "SendNewMessage");
        SendButton.Triggers.Add(new DataTrigger(typeof(Button))
        {
            Binding = new Binding("IsMessageValid"),
            Value = "True",
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
        });
        SendButton.Effects.Add(new RemoveButtonImageTintEffect());

        var sendingIndicator = new ActivityIndicator
        {
            Color = GetStaticResource<Color>("PrimaryWhite"),
            HeightRequest = 25,
            WidthRequest = 25,
            HorizontalOptions = LayoutOptions.Center
        };
        sendingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsSendingNewMessage");
        sendingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsSendingNewMessage");

        SendButtonGrid = new Grid
        {
            StyleId = "SendButtonGrid",
            VerticalOptions = LayoutOptions.End,
            HeightRequest = 35,
            WidthRequest = 35,
            Margin = new Thickness(0, 0, 0, 4),
            Children = { SendButton, sendingIndicator }
        };
        Grid.SetColumn(SendButtonGrid, 1);

        var editorGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(35) }
            },
            Children = { MessageEditor, SendButtonGrid }
        };

        InnerEditorFrame = new Frame
        {
            StyleId = "InnerEditorFrame",
            CornerRadius = 6,
            HasShadow = false,
            Padding = new Thickness(4, 0),
            Content = new StackLayout
            {
                Children = { imagesScrollView, editorGrid }
            }
        };

        OuterEditorFrame = new Frame
        {
            StyleId = "OuterEditorFrame",
            BackgroundColor = GetStaticResource<Color>("BorderGray"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Center,
            HasShadow = false,
            CornerRadius = 6,
            Padding = new Thickness(1),
            Margin = new Thickness(14, 0, 0, 8),
            Content = InnerEditorFrame
        };
        BottomStackLayout.Children.Add(OuterEditorFrame);
        InputZone.Children.Add(BottomStackLayout);

        var mainGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            },
            Children = { conversationStack, InputZone }
        };

        Content = new TemplatedContentView
        {
            Content = mainGrid
        };
    }

    private T GetStaticResource<T>(string key)
    {
        // Page resources win over application resources; a key absent from both throws, and a
        // wrong type fails the cast.
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return (T)value;
        }

        return (T)Application.Current.Resources[key];
    }

    private static string Translate(string key)
    {
        // Calls the translate markup extension directly with a null service provider to get
        // localized text outside XAML.
        return (string)new TranslateExtension { Key = key }.ProvideValue(null);
    }
}
