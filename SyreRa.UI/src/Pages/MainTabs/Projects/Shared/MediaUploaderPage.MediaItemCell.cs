/*
 * Builds the template cell for one media item in the uploader list. The cell is a two-row grid: a
 * file icon chosen from the item's extension, a small close button in its top-right corner that
 * hands the item to the page model's remove command, and the item's name beneath. Bindings without
 * an explicit source resolve against the item the cell displays.
 */
using SyreRa.Components.Effects;
using SyreRa.Components.Image;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    public partial class MediaUploaderPage : BaseAppPage<Entities.Interfaces.MainTabs.Projects.Shared.IMediaUploaderPageViewModel>
    {
        private ViewCell CreateMediaItemCell()
        {
            var grid = new Grid();
            // The fixed 75-unit top row fits the 72x72 icon. The icon has no row set, so it
            // defaults to row 0 and shares it with the remove button.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var fileIcon = new RoundedImage
            {
                HeightRequest = 72,
                WidthRequest = 72
            };
            // The converter is fetched by key through FindStaticResource and cast, so the resource
            // must be an IValueConverter.
            fileIcon.SetBinding(CachedImage.SourceProperty, new Binding("FileExtension", converter: (IValueConverter)FindStaticResource("FileExtensionToFileIconConverter")));
            fileIcon.SetValue(CachedImage.AspectProperty, Aspect.Fill);
            fileIcon.SetValue(RoundedImage.CornerRadiusProperty, 15f);
            grid.Children.Add(fileIcon);

            var removeButton = new Button
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(2)
            };
            Grid.SetRow(removeButton, 0);
            removeButton.SetValue(Button.ImageProperty, (FileImageSource)"ButtonClose.png");
            // An explicit source makes the path resolve on MediaUploaderContentPage instead of the
            // cell's item. The "." parameter passes the item itself as the one to remove.
            removeButton.SetBinding(Button.CommandProperty, new Binding("Model.RemoveMedia", source: MediaUploaderContentPage));
            removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            removeButton.Effects.Add(new RemoveButtonImageTintEffect());
            grid.Children.Add(removeButton);

            var nameLabel = new Label
            {
                WidthRequest = 72,
                Margin = new Thickness(10, 8, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2
            };
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("FileAttachmentName"));
            grid.Children.Add(nameLabel);

            return new ViewCell { View = grid };
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources with the same key. If neither the
            // application nor its dictionary exists, null is returned.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources?[key];
        }
    }
}
