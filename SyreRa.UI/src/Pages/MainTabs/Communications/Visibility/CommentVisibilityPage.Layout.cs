/*
 * Builds the comment visibility page in code as a scrolling stack. It holds the comment preview,
 * client and trade-partner expanders whose switches and expansion follow the view model's
 * visibility flags, an update-partners row and a move-comment button. The chat display and partner
 * stack are assigned to page members only at the end, just before Content is set.
 */
using SyreRa.Components.Behaviors;
using SyreRa.Components.Buttons;
using SyreRa.Components.Chat;
using SyreRa.Components.Layouts;
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    public partial class CommentVisibilityPage : BaseAppPage<ICommentVisibilityPageViewModel>
    {
        /// <summary>
        /// Builds the page in code; the BindingContext is bound to this page's Model, so every
        /// later path string resolves against the view model.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("ClientPartnerListItemTemplate", new DataTemplate(new VisibilityCellTemplate().LoadDataTemplate));
            Resources = resources;

            SetBinding(BindingContextProperty, new Binding("Model", source: this));
            Title = Translate("VisibilityPageTitle");

            var mainStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var chatDisplay = new CommentDisplay();
            chatDisplay.SetValue(CommentDisplay.ShowCommentDateProperty, false);
            mainStack.Children.Add(chatDisplay);

            var headerLabel = new Label
            {
                Margin = new Thickness(15, 8, 0, 12),
                Text = Translate("VisibilityPageHeader"),
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("Typo26")
            };
            headerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPageHeaderVisible");
            mainStack.Children.Add(headerLabel);

            // Client visibility
            var clientExpander = new Expander();
            clientExpander.SetBinding(Expander.IsExpandedProperty, "ClientMessageVisibility");
            clientExpander.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilitySettings.ClientConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsVisible")));
            clientExpander.SetValue(Expander.HeaderContentSpacingProperty, 1);

            var clientHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10")
            };

            var clientImage = new Image
            {
                WidthRequest = 29,
                HeightRequest = 29,
                Margin = new Thickness(10)
            };
            clientImage.SetBinding(Image.SourceProperty, new Binding("ClientMessageVisibility", converter: GetResource<IValueConverter>("VisibleToClientToImage")));
            clientHeader.Children.Add(clientImage);

            var clientLabel = new Label
            {
                Text = Translate("Client"),
                Margin = new Thickness(0, 10, 14, 10),
                Style = GetResource<Style>("Typo08")
            };
            clientHeader.Children.Add(clientLabel);

            var clientSwitch = new Switch();
            clientSwitch.SetBinding(Switch.IsToggledProperty, "ClientMessageVisibility", BindingMode.TwoWay);
            clientSwitch.SetBinding(SwitchCommand.CommandProperty, "ToggleClientVisibility");
            clientSwitch.SetValue(SwitchCommand.IsReversedProperty, true);
            clientSwitch.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilitySettings.ClientConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsEnabled")));
            clientSwitch.Margin = new Thickness(0, 7, 9, 5);
            clientSwitch.HorizontalOptions = LayoutOptions.EndAndExpand;
            clientSwitch.WidthRequest = 51;
            clientSwitch.HeightRequest = 31;
            clientHeader.Children.Add(clientSwitch);

            clientExpander.SetValue(Expander.HeaderProperty, clientHeader);

            var clientItems = new ItemsStack();
            clientItems.SetBinding(ItemsStack.ItemsSourceProperty, "VisibilitySettings.ConversationClients");
            clientItems.ItemTemplate = GetResource<DataTemplate>("ClientPartnerListItemTemplate");
            clientItems.SetValue(StackLayout.SpacingProperty, 1d);
            clientExpander.SetValue(Expander.InnerContentProperty, clientItems);
            mainStack.Children.Add(clientExpander);

            // Trade partner visibility
            var partnerExpander = new Expander();
            partnerExpander.SetBinding(Expander.IsExpandedProperty, "PartnerMessageVisibility");
            partnerExpander.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilitySettings.PartnerConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsVisible")));
            partnerExpander.SetValue(Expander.HeaderContentSpacingProperty, 1);
            partnerExpander.Margin = new Thickness(0, 19, 0, 0);

            var partnerHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10")
            };

            var partnerImage = new Image
            {
                WidthRequest = 29,
                Margin = new Thickness(10)
            };
            partnerImage.SetBinding(Image.SourceProperty, new Binding("PartnerMessageVisibility", converter: GetResource<IValueConverter>("VisibleToPartnersToImage")));
            partnerHeader.Children.Add(partnerImage);

            var partnerLabel = new Label
            {
                Text = Translate("TradePartner"),
                Margin = new Thickness(0, 10, 14, 10),
                Style = GetResource<Style>("Typo08")
            };
            partnerHeader.Children.Add(partnerLabel);

            var partnerSwitch = new Switch();
            partnerSwitch.SetBinding(Switch.IsToggledProperty, "PartnerMessageVisibility", BindingMode.TwoWay);
            partnerSwitch.SetBinding(SwitchCommand.CommandProperty, "TogglePartnerVisibility");
            partnerSwitch.SetValue(SwitchCommand.IsReversedProperty, true);
            partnerSwitch.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibilitySettings.PartnerConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsEnabled")));
            partnerSwitch.SetBinding(VisualElement.IsEnabledProperty, "IsPartnerListPopulated");
            partnerSwitch.Margin = new Thickness(0, 7, 9, 5);
            partnerSwitch.HorizontalOptions = LayoutOptions.EndAndExpand;
            partnerSwitch.WidthRequest = 51;
            partnerSwitch.HeightRequest = 31;
            partnerHeader.Children.Add(partnerSwitch);

            partnerExpander.SetValue(Expander.HeaderProperty, partnerHeader);

            var partnerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var partnerItems = new ItemsStack();
            partnerItems.SetBinding(ItemsStack.ItemsSourceProperty, "SelectedPartners");
            partnerItems.ItemTemplate = GetResource<DataTemplate>("ClientPartnerListItemTemplate");
            partnerItems.SetValue(StackLayout.SpacingProperty, 1d);
            partnerGrid.Children.Add(partnerItems);

            var emptyPartnerLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 64,
                Text = Translate("VisibilityPageEmptyPartnerListText"),
                Style = GetResource<Style>("Typo30")
            };
            emptyPartnerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPartnerListPopulated", converter: GetResource<IValueConverter>("BoolToInvertBool")));
            partnerGrid.Children.Add(emptyPartnerLabel);

            partnerExpander.SetValue(Expander.InnerContentProperty, partnerGrid);
            mainStack.Children.Add(partnerExpander);

            // Update trade partners
            var updatePartnersButton = new ContentButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10")
            };
            updatePartnersButton.SetBinding(VisualElement.IsVisibleProperty, "IsUpdatePartnerVisible");
            updatePartnersButton.SetBinding(ContentButton.CommandProperty, "NavigateToUpdatePartners");

            var updatePartnersGrid = new Grid();
            updatePartnersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            updatePartnersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var updatePartnersLabel = new Label
            {
                Text = Translate("UpdateTradePartners"),
                Style = GetResource<Style>("Typo08"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 0, 0, 0)
            };
            updatePartnersGrid.Children.Add(updatePartnersLabel);

            var chevronImage = new Image
            {
                Source = "Chevron.png",
                BackgroundColor = Color.Transparent,
                HeightRequest = 8,
                WidthRequest = 13,
                Margin = new Thickness(0, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(chevronImage, 1);
            updatePartnersGrid.Children.Add(chevronImage);

            updatePartnersButton.InnerContext = updatePartnersGrid;
            mainStack.Children.Add(updatePartnersButton);

            // Move comment
            var moveCommentButton = new Button();
            moveCommentButton.SetBinding(VisualElement.IsVisibleProperty, "IsMoveCommentButtonVisible");
            moveCommentButton.SetBinding(Button.CommandProperty, "NavigateToMoveComment");
            moveCommentButton.Text = Translate("MoveComment");
            moveCommentButton.Style = GetResource<Style>("MoveCommentButtonStyle");
            moveCommentButton.Margin = new Thickness(0, 24, 0, 70);
            mainStack.Children.Add(moveCommentButton);

            var scrollView = new ScrollView
            {
                BackgroundColor = GetResource<Color>("PrimaryWhite"),
                Content = mainStack
            };

            var templatedContentView = new TemplatedContentView();
            templatedContentView.SetValue(ContentView.ContentProperty, scrollView);

            CommentVisibilityContentPage = this;
            ChatDisplay = chatDisplay;
            PartnerItemStack = partnerItems;

            Content = templatedContentView;
        }

        private T GetResource<T>(string key)
        {
            // Page resources hold only the item template, so other keys fall back to application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A direct cast throws if the resource exists but has a different type.
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Strings are fixed once when the page is built, so these labels do not rebind if the
            // translation source changes later.
            return (string)new TranslateExtension { Key = key }.ProvideValue(null);
        }
    }
}
