/*
 * Sets up the application object and builds the row template for the list of conversation types.
 * Both constructors load the XAML resources and then apply the active theme. Only the constructor
 * that takes an initializer sets a main page, which it builds from the initializer's first
 * content. The template factory creates a new grid for each cell and binds an icon and a label to
 * the item itself through converters kept in the application resources.
 */
using SyreRa.UI.Entities.Themes;
using SyreRa.UI.Entities.UIInitializer;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Resources;

namespace SyreRa.UI
{
    public partial class App : Application
    {
        public App(IUIInitializer uIInitializer)
        {
            // Resources must be loaded before the theme update or the template lookups run,
            // because both read from the dictionary.
            InitializeComponent();

            UpdateActiveTheme();

            MainPage =
                BuildNavigationPage(uIInitializer.GetInitialContent());
        }

        /// <summary>
        /// This constructor leaves MainPage unset, so something else has to assign it before a page
        /// can show.
        /// </summary>
        public App()
        {
            InitializeComponent();

            UpdateActiveTheme();
        }

        protected override void OnStart()
        {
        }

        private DataTemplate CreateConversationTypeItemTemplate()
        {
            // The factory runs once per created cell, so each row gets its own views, and the
            // resource keys are looked up each time.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(4, 0, 8, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var typeImage = new SvgCachedImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 23,
                    HeightRequest = 22
                };
                // The "." path binds to the whole item, and the converter maps that item to an
                // image source.
                typeImage.SetBinding(
                    CachedImage.SourceProperty,
                    new Binding(".", converter: (IValueConverter)Resources["ItemTypeToImageSource"]));
                grid.Children.Add(typeImage);

                var typeLabel = new Label
                {
                    Style = (Style)Resources["Typo08"],
                    Margin = new Thickness(0, 0, 30, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                typeLabel.SetBinding(
                    Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)Resources["ItemTypeToText"]));
                // The label and the chevron share column 1, and the label's right margin of 30
                // keeps its text clear of the chevron.
                Grid.SetColumn(typeLabel, 1);
                grid.Children.Add(typeLabel);

                var chevronImage = new Image
                {
                    Source = ImageSource.FromFile("Chevron.png"),
                    Margin = new Thickness(0, 0, 10, 0),
                    Style = (Style)Resources["NewConversationChevronImageStyle"]
                };
                Grid.SetColumn(chevronImage, 1);
                grid.Children.Add(chevronImage);

                return new ViewCell { View = grid };
            });
        }
    }
}
