/*
 * Builds the row template for a received chat attachment: a grid whose one cell holds either a
 * rounded photo preview or a framed file entry with thumbnail and name. All content comes from
 * bindings, so the cell's binding context must expose FileAttachmentUrl, IsPhoto, ThumbNailFileUrl
 * and FileAttachmentName. Colors, the text style and the inverting converter are looked up by key
 * through FindResource, first in this view's resources and then in the application's.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RoundedImage = SyreRa.Components.Image.RoundedImage;

namespace SyreRa.Components.Chat
{
    [XamlFilePath("Chat\\CommentDisplay.xaml")]
    public partial class CommentDisplay : ContentView
    {
        private ViewCell LoadReceivedMessageImageTemplate()
        {
            var root = new Grid
            {
                VerticalOptions = LayoutOptions.Center
            };

            // The photo's source binds through CachedImage.SourceProperty, the FFImageLoading
            // image property.
            var photo = new RoundedImage();
            photo.SetBinding(CachedImage.SourceProperty, "FileAttachmentUrl");
            photo.SetValue(RoundedImage.CornerRadiusProperty, 6f);
            photo.BackgroundColor = (Color)FindResource("Color09");
            photo.Aspect = Aspect.AspectFill;
            photo.HeightRequest = 135d;
            photo.HorizontalOptions = LayoutOptions.Fill;
            photo.SetBinding(VisualElement.IsVisibleProperty, "IsPhoto");
            // The photo and the file frame share row 0, column 0 and so overlap; their opposite
            // IsPhoto bindings keep exactly one visible.
            Grid.SetColumn(photo, 0);
            Grid.SetRow(photo, 0);
            root.Children.Add(photo);

            var fileFrame = new Frame
            {
                BackgroundColor = (Color)FindResource("Color10"),
                HeightRequest = 35d,
                CornerRadius = 6f,
                HorizontalOptions = LayoutOptions.Fill,
                HasShadow = false
            };
            // The BoolToInvertBool converter flips IsPhoto, so this frame shows only for non-photo
            // attachments.
            fileFrame.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsPhoto", converter: (IValueConverter)FindResource("BoolToInvertBool")));
            Grid.SetColumn(fileFrame, 0);
            Grid.SetRow(fileFrame, 0);

            var fileGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 35d
            };
            // The 45-unit first column holds the 30-wide thumbnail plus its 5-unit left margin;
            // the star column gives the file name all remaining width.
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45d) });
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var thumbnail = new Xamarin.Forms.Image
            {
                HeightRequest = 35d,
                WidthRequest = 30d,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(5d, 0d, 0d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            thumbnail.SetBinding(Xamarin.Forms.Image.SourceProperty, "ThumbNailFileUrl");
            fileGrid.Children.Add(thumbnail);

            var fileName = new Label
            {
                Style = (Style)FindResource("Typo29"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5d, 0d, 0d, 0d)
            };
            Grid.SetColumn(fileName, 1);
            fileName.SetBinding(Label.TextProperty, "FileAttachmentName");
            fileGrid.Children.Add(fileName);

            fileFrame.Content = fileGrid;
            root.Children.Add(fileFrame);

            return new ViewCell
            {
                View = root
            };
        }

        /// <summary>
        /// Checks this view's Resources before Application.Current.Resources, so a local key
        /// overrides an application-wide one.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A null result unboxed by a (Color) cast throws, so the color keys must exist in one
            // of the two dictionaries.
            return null;
        }
    }
}
