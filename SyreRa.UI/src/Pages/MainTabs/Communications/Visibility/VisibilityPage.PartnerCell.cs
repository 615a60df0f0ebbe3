/*
 * Builds, in code, a fixed-height list row for one partner: a rounded avatar, the partner's full
 * name and a notifications-off icon. Every changing value comes from a binding path, so the row
 * shows whatever BindingContext it receives. Colours, styles and converters are fetched by key
 * through FindResource, which searches the page's resources before the application's. The page's
 * own resources are filled by InitializeComponent, so page-level keys resolve only after the
 * constructor has run.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class VisibilityPage : BaseAppPage<IVisibilityPageViewModel> {
        public VisibilityPage () {
            InitializeComponent ();
        }

        /// <summary>
        /// Returns a new cell on every call, so each row gets its own element tree.
        /// </summary>
        private ViewCell CreatePartnerCell () {
            var cell = new ViewCell { Height = 64 };

            var grid = new Grid {
                BackgroundColor = (Color)FindResource ("Color10")
            };
            // Columns are Auto, Star, Auto, so the name column takes whatever width the avatar and
            // the icon leave over.
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

            // The 45-unit avatar plus its 9 top and 7 bottom margin uses 61 of the cell's 64 units
            // of height.
            var avatarFrame = new Frame {
                CornerRadius = 4,
                HeightRequest = 45,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)FindResource ("Gray25"),
                Padding = new Thickness (0),
                Margin = new Thickness (19, 9, 0, 7),
                MinimumHeightRequest = 45,
                MinimumWidthRequest = 45,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 45
            };
            Grid.SetColumn (avatarFrame, 0);

            // Holds the placeholder label and the image stacked in the same 45 by 45 area.
            var avatarLayout = new AbsoluteLayout {
                HeightRequest = 45,
                WidthRequest = 45,
                MinimumHeightRequest = 45,
                MinimumWidthRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var placeholderTextLabel = new Label {
                StyleId = "PlaceholderTextLabel",
                BackgroundColor = Color.Transparent
            };
            // The proportional position 0.5, 0.5 with auto size centres the label's own measured
            // size inside the avatar.
            AbsoluteLayout.SetLayoutBounds (placeholderTextLabel, new Rectangle (0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags (placeholderTextLabel, AbsoluteLayoutFlags.PositionProportional);
            // Visibility of the label and the image both follow HasProfilePic, through two
            // different converters looked up by key.
            placeholderTextLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasProfilePic", converter: (IValueConverter)FindResource ("BoolToInvertBool")));
            placeholderTextLabel.SetBinding (Label.TextProperty, new Binding ("AvatarText"));
            placeholderTextLabel.Style = (Style)FindResource ("Typo35");
            placeholderTextLabel.VerticalOptions = LayoutOptions.Center;
            placeholderTextLabel.VerticalTextAlignment = TextAlignment.Center;
            avatarLayout.Children.Add (placeholderTextLabel);

            var mainImage = new CachedImage {
                StyleId = "MainImage",
                BackgroundColor = Color.Transparent
            };
            // Bounds 0, 0, 1, 1 with the All flag stretch the image over the whole avatar area.
            AbsoluteLayout.SetLayoutBounds (mainImage, new Rectangle (0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags (mainImage, AbsoluteLayoutFlags.All);
            mainImage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasProfilePic", converter: (IValueConverter)FindResource ("NullableBoolToBool")));
            mainImage.SetBinding (CachedImage.SourceProperty, new Binding ("PhotoName"));
            mainImage.Aspect = Aspect.AspectFill;
            // Loaded images go only to the memory cache. Downsampling is off, so images are
            // decoded at their own size rather than the view's.
            mainImage.CacheType = CacheType.Memory;
            mainImage.DownsampleToViewSize = false;
            mainImage.LoadingDelay = 50;
            // Placeholders get the same rounded-corner transformation as loaded images.
            mainImage.TransformPlaceholders = true;
            mainImage.Transformations.Add (new CornersTransformation {
                CornersTransformType = CornerTransformType.AllRounded,
                TopRightCornerSize = 8,
                TopLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                BottomLeftCornerSize = 8
            });
            avatarLayout.Children.Add (mainImage);

            avatarFrame.Content = avatarLayout;
            grid.Children.Add (avatarFrame);

            var fullNameLabel = new Label ();
            Grid.SetColumn (fullNameLabel, 1);
            fullNameLabel.SetBinding (Label.TextProperty, new Binding ("FullName"));
            fullNameLabel.Style = (Style)FindResource ("Typo08");
            fullNameLabel.VerticalOptions = LayoutOptions.Center;
            fullNameLabel.Margin = new Thickness (16, 0, 0, 0);
            grid.Children.Add (fullNameLabel);

            var notificationsOffImage = new Image {
                Source = ImageSource.FromFile ("NotificationsOff.png")
            };
            // The icon is shown only when PartnerHasDoNotSendComments is true. Otherwise column 2
            // stays empty.
            notificationsOffImage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("PartnerHasDoNotSendComments"));
            notificationsOffImage.Aspect = Aspect.AspectFit;
            notificationsOffImage.WidthRequest = 18;
            notificationsOffImage.HeightRequest = 16;
            notificationsOffImage.HorizontalOptions = LayoutOptions.End;
            notificationsOffImage.VerticalOptions = LayoutOptions.Center;
            // The 14-unit right margin keeps the icon clear of the row's edge.
            notificationsOffImage.Margin = new Thickness (0, 0, 14, 0);
            Grid.SetColumn (notificationsOffImage, 2);
            grid.Children.Add (notificationsOffImage);

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Page-level keys take precedence over application-level keys of the same name. A key
        /// missing from both dictionaries is not caught here.
        /// </summary>
        private object FindResource (string key) {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
