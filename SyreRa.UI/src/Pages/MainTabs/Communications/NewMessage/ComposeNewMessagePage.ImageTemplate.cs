/*
 * Builds the row template for a list of attached images: each row overlays a small close button on
 * a 72-point rounded image drawn from the item's Image value. The button runs the content page's
 * Model.RemoveImage command with the row's item as parameter. Converters are looked up in page
 * resources first, then application resources.
 */
using SyreRa.Components.Effects;
using SyreRa.Components.Image;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Communications.NewMessage
{
    public partial class ComposeNewMessagePage
    {
        private DataTemplate CreateAttachedImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new RoundedImage
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 72,
                    WidthRequest = 72
                };
                image.SetValue(RoundedImage.CornerRadiusProperty, 12f);
                image.SetBinding(CachedImage.SourceProperty,
                    new Binding("Image", converter: FindConverter("BytesToImageSource")));

                var removeButton = new Button
                {
                    Image = "ButtonClose.png",
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Margin = new Thickness(2)
                };
                removeButton.SetBinding(Button.CommandProperty,
                    new Binding("Model.RemoveImage", source: ComposeNewMessageContentPage));
                // "." passes the row's own bound item, so the command knows which attachment to
                // remove.
                removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                removeButton.Effects.Add(new RemoveButtonImageTintEffect());

                // With no row or column definitions, both children share one cell; the later-added
                // button draws on top, pinned top-right by its layout options.
                var grid = new Grid();
                grid.Children.Add(image);
                grid.Children.Add(removeButton);

                return new ViewCell { View = grid };
            });
        }

        private IValueConverter FindConverter(string key)
        {
            object value;
            // A value found here that is not a converter returns null, without trying application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }

            return null;
        }
    }
}
