/*
 * Builds the media uploader page in code: registers item templates and template selectors in the
 * page's own Resources, then makes a label list whose header carries the add-media button,
 * horizontal media strip, description editor and share toggles, and whose footer carries the
 * add-labels and upload buttons.
 */
using SyreRa.Components.DataEntry;
using SyreRa.Components.Layouts;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Selectors.DeadEnds;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    public partial class MediaUploaderPage : BaseAppPage<IMediaUploaderPageViewModel>
    {
        /// <summary>
        /// Header and footer are built as the label list's Header and Footer, so the media,
        /// description and share sections scroll with the labels instead of sitting above a
        /// separately scrolling list.
        /// </summary>
        private void InitializeComponent()
        {
            MediaUploaderContentPage = this;

            var resources = new ResourceDictionary();
            Resources = resources;

            var uploadFileTemplate = new DataTemplate(new UploadFileTemplateLoader { root = this }.LoadDataTemplate);
            resources.Add("UploadFileTemplate", uploadFileTemplate);

            var uploadPhotoImageTemplate = new DataTemplate(new UploadPhotoImageTemplateLoader { root = this }.LoadDataTemplate);
            resources.Add("UploadPhotoImageTemplate", uploadPhotoImageTemplate);

            var mediaItemTemplateSelector = new MediaTemplateSelector
            {
                UploadFileTemplate = uploadFileTemplate,
                UploadPhotoTemplate = uploadPhotoImageTemplate
            };
            resources.Add("MediaItemTemplateSelector", mediaItemTemplateSelector);

            var mediaLabelTemplate = new DataTemplate(new MediaLabelTemplateLoader { root = this }.LoadDataTemplate);
            resources.Add("MediaLabelTemplate", mediaLabelTemplate);

            var emptyTemplate = new DataTemplate(new EmptyTemplateLoader { root = this }.LoadDataTemplate);
            resources.Add("EmptyTemplate", emptyTemplate);

            var mediaLabelTemplateSelector = new MediaLabelTemplateSelector
            {
                MediaLabelTemplate = mediaLabelTemplate,
                EmptyTemplate = emptyTemplate
            };
            resources.Add("MediaLabelTemplateSelector", mediaLabelTemplateSelector);

            SetBinding(BindingContextProperty, new Binding("Model", source: this));
            SetBinding(TitleProperty, new Binding("PageTitle"));

            // List header
            var headerGrid = new Grid
            {
                BackgroundColor = StaticResource<Color>("PrimaryWhite"),
                AutomationId = "mediaUploaderPageLayout"
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var addMediaButton = new Button
            {
                Style = StaticResource<Style>("ActionButtonStyle"),
                HeightRequest = 50d,
                AutomationId = "addFileAction"
            };
            addMediaButton.SetBinding(Button.TextProperty, new Binding("MediaButtonText"));
            addMediaButton.SetBinding(Button.CommandProperty, new Binding("AddMedia"));

            var addMediaFrame = new Frame
            {
                Style = StaticResource<Style>("DefaultButtonFrameStyle"),
                BorderColor = StaticResource<Color>("BorderGray"),
                Content = addMediaButton
            };
            Grid.SetRow(addMediaFrame, 0);
            headerGrid.Children.Add(addMediaFrame);

            var mediaStack = new ItemsStack
            {
                Orientation = StackOrientation.Horizontal,
                ItemTemplate = mediaItemTemplateSelector,
                Padding = new Thickness(10d)
            };
            mediaStack.SetBinding(ItemsStack.ItemsSourceProperty, new Binding("MediaDisplayList"));

            var mediaScrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = mediaStack
            };
            mediaScrollView.SetBinding(IsVisibleProperty, new Binding("MediaDisplayList", converter: StaticResource<IValueConverter>("EnumerableHasAnyToTrue")));

            var mediaSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            mediaSection.Children.Add(mediaScrollView);
            Grid.SetRow(mediaSection, 1);
            headerGrid.Children.Add(mediaSection);

            var descriptionSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            descriptionSection.Children.Add(new DefaultOneRowHeaderDisplay { HeaderText = Translate("Description") });

            var descriptionEditor = new NotesEditorFieldCell { AutomationId = "descriptionDisplay" };
            descriptionEditor.SetBinding(NotesEditorFieldCell.EditorTextProperty, new Binding("Model.MediaDescription", source: this));
            descriptionEditor.SetValue(NotesEditorFieldCell.MaxLengthProperty, 1000);
            descriptionSection.Children.Add(descriptionEditor);
            Grid.SetRow(descriptionSection, 2);
            headerGrid.Children.Add(descriptionSection);

            var shareSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            shareSection.SetBinding(IsVisibleProperty, new Binding("IsShareSettingsAvailableToClientAndPartner", converter: StaticResource<IValueConverter>("BoolToInvertBool")));

            shareSection.Children.Add(new BoxView { HeightRequest = 0.5, BackgroundColor = StaticResource<Color>("Color07") });

            var shareWithHeader = new DefaultOneRowHeaderDisplay
            {
                HeaderText = Translate("ShareWith", true),
                AutomationId = "visibilityHeaderDisplay"
            };
            shareWithHeader.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontSizeProperty, 13);
            shareWithHeader.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontFamilyProperty, "Inter-SemiBold");
            shareSection.Children.Add(shareWithHeader);

            var clientToggleLayout = new Grid
            {
                BackgroundColor = StaticResource<Color>("Color10"),
                AutomationId = "clientToggleEntryFieldLayOut"
            };
            clientToggleLayout.SetBinding(IsVisibleProperty, new Binding("IsShareSettingsNotAvailableToClient", converter: StaticResource<IValueConverter>("BoolToInvertBool")));

            var clientToggle = new ToggleEntryFieldCell
            {
                MainText = Translate("Clients"),
                MainTextAutomationId = "clientsLabelDisplay",
                ToggleSwitchAutomationId = "clientSwitchDisplay",
                MainTextStyle = StaticResource<Style>("ToggleEntryFieldCellStyle"),
                MainTextLabelWidth = 200d
            };
            Grid.SetColumn(clientToggle, 0);
            clientToggle.SetBinding(ToggleEntryFieldCell.IsToggledProperty, new Binding("IsShareSettingsVisibleToClient", BindingMode.TwoWay));
            clientToggle.SetBinding(IsEnabledProperty, new Binding("IsShareSettingsEnabledToClient", converter: StaticResource<IValueConverter>("BoolToInvertBool")));
            clientToggleLayout.Children.Add(clientToggle);
            shareSection.Children.Add(clientToggleLayout);

            shareSection.Children.Add(new BoxView { HeightRequest = 0.5, BackgroundColor = StaticResource<Color>("Color07") });

            var tradePartnerToggleLayout = new Grid
            {
                BackgroundColor = StaticResource<Color>("Color10"),
                AutomationId = "tradePartnerToggleEntryFieldLayOut"
            };
            tradePartnerToggleLayout.SetBinding(IsVisibleProperty, new Binding("IsShareSettingsNotAvailableToPartner", converter: StaticResource<IValueConverter>("BoolToInvertBool")));

            var tradePartnerToggle = new ToggleEntryFieldCell
            {
                MainText = Translate("TradePartners"),
                MainTextAutomationId = "tradePartnersLabelDisplay",
                ToggleSwitchAutomationId = "tradePartnersSwitchDisplay",
                MainTextStyle = StaticResource<Style>("ToggleEntryFieldCellStyle"),
                MainTextLabelWidth = 200d
            };
            Grid.SetColumn(tradePartnerToggle, 0);
            tradePartnerToggle.SetBinding(ToggleEntryFieldCell.IsToggledProperty, new Binding("IsShareSettingsVisibleToPartner", BindingMode.TwoWay));
            tradePartnerToggle.SetBinding(IsEnabledProperty, new Binding("IsShareSettingsEnabledToPartner", converter: StaticResource<IValueConverter>("BoolToInvertBool")));
            tradePartnerToggleLayout.Children.Add(tradePartnerToggle);
            shareSection.Children.Add(tradePartnerToggleLayout);

            shareSection.Children.Add(new BoxView { HeightRequest = 0.5, BackgroundColor = StaticResource<Color>("Color07") });
            Grid.SetRow(shareSection, 3);
            headerGrid.Children.Add(shareSection);

            var labelsHeader = new DefaultOneRowHeaderDisplay
            {
                HeaderText = Translate("Labels", true),
                AutomationId = "labelsHeaderDisplay"
            };
            labelsHeader.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontSizeProperty, 13);
            labelsHeader.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontFamilyProperty, "Inter-SemiBold");
            Grid.SetRow(labelsHeader, 4);
            headerGrid.Children.Add(labelsHeader);

            // List footer
            var footerGrid = new Grid();
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var addLabelsButton = new Button
            {
                Style = StaticResource<Style>("FilterButtonStyle"),
                Text = Translate("Add_Labels"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = StaticResource<Color>("Color10"),
                HeightRequest = 50d,
                AutomationId = "addLabelAction"
            };
            addLabelsButton.SetBinding(Button.CommandProperty, new Binding("AddLabels"));
            Grid.SetRow(addLabelsButton, 0);
            footerGrid.Children.Add(addLabelsButton);

            DoneButton = new Button
            {
                Style = StaticResource<Style>("SubmitButtonStyle"),
                Text = Translate("Upload"),
                HeightRequest = 50d,
                AutomationId = "addFileAction"
            };
            DoneButton.SetBinding(Button.CommandProperty, new Binding("UploadMedia"));

            var doneButtonFrame = new Frame
            {
                Style = StaticResource<Style>("DefaultButtonFrameStyle"),
                AutomationId = "addFileButtonFrame",
                BorderColor = Color.Transparent,
                Content = DoneButton
            };
            Grid.SetRow(doneButtonFrame, 1);
            footerGrid.Children.Add(doneButtonFrame);

            var labelList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                AutomationId = "mediaUploaderLabelList",
                Style = StaticResource<Style>("DefaultListViewStyle"),
                ItemTemplate = mediaLabelTemplateSelector,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = false,
                HasUnevenRows = true,
                BackgroundColor = StaticResource<Color>("PrimaryWhite"),
                Header = headerGrid,
                Footer = footerGrid
            };
            labelList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("SelectedLabels"));

            labelsSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            labelsSection.Children.Add(labelList);

            Content = new TemplatedContentView { Content = labelsSection };
        }

        /// <summary>
        /// Reads application resources only, so the templates added to the page's Resources are not
        /// looked up here.
        /// </summary>
        private static T StaticResource<T>(string key)
        {
            // Throws if the key is missing from application resources; a wrong type throws
            // InvalidCastException.
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key, bool allCaps = false)
        {
            var extension = new TranslateExtension { Key = key, AllCaps = allCaps };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
