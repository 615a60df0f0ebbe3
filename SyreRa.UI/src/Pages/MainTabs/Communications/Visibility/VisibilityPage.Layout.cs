/*
 * Builds the visibility settings page in code, all inside a scroll view. It holds a header, client
 * and trade-partner expanders driven by the view model's visibility flags, and an update-partners
 * row. Both item stacks share one DataTemplate object held in a local variable, and the partner
 * stack is exposed through PartnerItemStack.
 */
using SyreRa.Components.Behaviors;
using SyreRa.Components.Buttons;
using SyreRa.Components.Layouts;
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expander = SyreRa.Components.Layouts.Expander;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    public partial class VisibilityPage : BaseAppPage<IVisibilityPageViewModel>
    {
        /// <summary>
        /// Builds the page in code; the item template's loader needs parentValues set after the
        /// DataTemplate exists, since that array holds the template itself, so the two steps cannot
        /// swap.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var clientPartnerListItemTemplateLoader = new ClientPartnerListItemTemplateLoader
            {
                root = this
            };
            var clientPartnerListItemTemplate = new DataTemplate(clientPartnerListItemTemplateLoader.LoadDataTemplate);
            clientPartnerListItemTemplateLoader.parentValues = new object[] { clientPartnerListItemTemplate, resources, this };
            resources.Add("ClientPartnerListItemTemplate", clientPartnerListItemTemplate);

            VisibilityContentPage = this;
            Resources = resources;
            SetBinding(BindingContextProperty, new Binding("Model", source: this));
            Title = Translate("VisibilityPageTitle");

            // Page header
            var headerLabel = new Label
            {
                Margin = new Thickness(15, 8, 0, 12),
                Text = Translate("VisibilityPageHeader"),
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("Typo26")
            };
            headerLabel.SetBinding(IsVisibleProperty, "IsPageHeaderVisible");

            // Client section
            var clientImage = new Image
            {
                WidthRequest = 29,
                HeightRequest = 29,
                Margin = new Thickness(10)
            };
            clientImage.SetBinding(Image.SourceProperty, new Binding("ClientMessageVisibility", converter: GetResource<IValueConverter>("VisibleToClientToImage")));

            var clientLabel = new Label
            {
                Text = Translate("Client"),
                Margin = new Thickness(0, 10, 14, 10),
                Style = GetResource<Style>("Typo08")
            };

            var clientSwitch = new Switch
            {
                Margin = new Thickness(0, 7, 9, 5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 51,
                HeightRequest = 31
            };
            clientSwitch.SetBinding(Switch.IsToggledProperty, new Binding("ClientMessageVisibility", BindingMode.TwoWay));
            clientSwitch.SetBinding(SwitchCommand.CommandProperty, "ToggleClientVisibility");
            clientSwitch.SetValue(SwitchCommand.IsReversedProperty, true);
            clientSwitch.SetBinding(IsVisibleProperty, new Binding("VisibilitySettings.ClientConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsEnabled")));

            var clientHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10")
            };
            clientHeader.Children.Add(clientImage);
            clientHeader.Children.Add(clientLabel);
            clientHeader.Children.Add(clientSwitch);

            var clientItemStack = new ItemsStack
            {
                ItemTemplate = clientPartnerListItemTemplate,
                Spacing = 1
            };
            clientItemStack.SetBinding(ItemsStack.ItemsSourceProperty, "VisibilitySettings.ConversationClients");

            var clientExpander = new Expander();
            clientExpander.SetBinding(Expander.IsExpandedProperty, "ClientMessageVisibility");
            clientExpander.SetBinding(IsVisibleProperty, new Binding("VisibilitySettings.ClientConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsVisible")));
            clientExpander.SetValue(Expander.HeaderContentSpacingProperty, 1);
            clientExpander.SetValue(Expander.HeaderProperty, clientHeader);
            clientExpander.SetValue(Expander.InnerContentProperty, clientItemStack);

            // Trade partner section
            var partnerImage = new Image
            {
                WidthRequest = 29,
                Margin = new Thickness(10)
            };
            partnerImage.SetBinding(Image.SourceProperty, new Binding("PartnerMessageVisibility", converter: GetResource<IValueConverter>("VisibleToPartnersToImage")));

            var partnerLabel = new Label
            {
                Text = Translate("TradePartner"),
                Margin = new Thickness(0, 10, 14, 10),
                Style = GetResource<Style>("Typo08")
            };

            var partnerSwitch = new Switch
            {
                Margin = new Thickness(0, 7, 9, 5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 51,
                HeightRequest = 31
            };
            partnerSwitch.SetBinding(Switch.IsToggledProperty, new Binding("PartnerMessageVisibility", BindingMode.TwoWay));
            partnerSwitch.SetBinding(SwitchCommand.CommandProperty, "TogglePartnerVisibility");
            partnerSwitch.SetValue(SwitchCommand.IsReversedProperty, true);
            partnerSwitch.SetBinding(IsVisibleProperty, new Binding("VisibilitySettings.PartnerConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsEnabled")));
            partnerSwitch.SetBinding(IsEnabledProperty, "IsPartnerListPopulated");

            var partnerHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10")
            };
            partnerHeader.Children.Add(partnerImage);
            partnerHeader.Children.Add(partnerLabel);
            partnerHeader.Children.Add(partnerSwitch);

            var partnerItemStack = new ItemsStack
            {
                ItemTemplate = clientPartnerListItemTemplate,
                Spacing = 1
            };
            partnerItemStack.SetBinding(ItemsStack.ItemsSourceProperty, "SelectedPartners");
            PartnerItemStack = partnerItemStack;

            var emptyPartnerListLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 64,
                Text = Translate("VisibilityPageEmptyPartnerListText"),
                Style = GetResource<Style>("Typo30")
            };
            emptyPartnerListLabel.SetBinding(IsVisibleProperty, new Binding("IsPartnerListPopulated", converter: GetResource<IValueConverter>("BoolToInvertBool")));

            var partnerContent = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            partnerContent.Children.Add(partnerItemStack);
            partnerContent.Children.Add(emptyPartnerListLabel);

            var partnerExpander = new Expander
            {
                Margin = new Thickness(0, 19, 0, 0)
            };
            partnerExpander.SetBinding(Expander.IsExpandedProperty, "PartnerMessageVisibility");
            partnerExpander.SetBinding(IsVisibleProperty, new Binding("VisibilitySettings.PartnerConversationVisibilityType", converter: GetResource<IValueConverter>("ConversationVisibilityTypeToIsVisible")));
            partnerExpander.SetValue(Expander.HeaderContentSpacingProperty, 1);
            partnerExpander.SetValue(Expander.HeaderProperty, partnerHeader);
            partnerExpander.SetValue(Expander.InnerContentProperty, partnerContent);

            // Update trade partners button
            var updatePartnersLabel = new Label
            {
                Text = Translate("UpdateTradePartners"),
                Style = GetResource<Style>("Typo08"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 0, 0, 0)
            };

            var chevronImage = new Image
            {
                Source = ImageSource.FromFile("Chevron.png"),
                BackgroundColor = Color.Transparent,
                HeightRequest = 8,
                WidthRequest = 13,
                Margin = new Thickness(0, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(chevronImage, 1);

            var updatePartnersGrid = new Grid();
            updatePartnersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            updatePartnersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            updatePartnersGrid.Children.Add(updatePartnersLabel);
            updatePartnersGrid.Children.Add(chevronImage);

            var updatePartnersButton = new ContentButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 44,
                BackgroundColor = GetResource<Color>("Color10"),
                InnerContext = updatePartnersGrid
            };
            updatePartnersButton.SetBinding(IsVisibleProperty, "IsUpdatePartnerVisible");
            updatePartnersButton.SetBinding(ContentButton.CommandProperty, "NavigateToUpdatePartners");

            var mainStack = new StackLayout();
            mainStack.Children.Add(headerLabel);
            mainStack.Children.Add(clientExpander);
            mainStack.Children.Add(partnerExpander);
            mainStack.Children.Add(updatePartnersButton);

            var scrollView = new ScrollView
            {
                BackgroundColor = GetResource<Color>("PrimaryWhite"),
                Content = mainStack
            };

            var templatedContentView = new TemplatedContentView();
            templatedContentView.SetValue(ContentView.ContentProperty, scrollView);

            SetValue(ContentPage.ContentProperty, templatedContentView);
        }

        /// <summary>
        /// Page resources are never consulted here, so the item template is used by reference
        /// rather than looked up by key.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            // Throws KeyNotFoundException when the key is missing from application resources.
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // ProvideValue gets a null service provider, so translation must not depend on one.
            return (string)new TranslateExtension { Key = key }.ProvideValue(null);
        }
    }
}
