using FFImageLoading.Forms;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    public partial class MediaUploaderPage : BaseAppPage<IMediaUploaderPageViewModel>
    {
        /// <summary>
        /// The row of a file to upload: its name and a button that removes it.
        /// </summary>
        private sealed class UploadFileTemplateLoader
        {
            /// <summary>
            /// The page the rows belong to; RemoveMedia is taken from its Model.
            /// </summary>
            internal MediaUploaderPage root;

            /// <summary>
            /// Creates one row as a ViewCell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    AutomationId = "uploadFileNameDisplay"
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("FileAttachmentName"));

                return new ViewCell { View = CreateRow(root, nameLabel) };
            }
        }

        /// <summary>
        /// The row of a photo to upload: the picture and a button that removes it.
        /// </summary>
        private sealed class UploadPhotoImageTemplateLoader
        {
            /// <summary>
            /// The page the rows belong to; RemoveMedia is taken from its Model.
            /// </summary>
            internal MediaUploaderPage root;

            /// <summary>
            /// Creates one row as a ViewCell; the picture comes from the photo's bytes.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var image = new CachedImage
                {
                    HeightRequest = 72,
                    WidthRequest = 72,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    AutomationId = "uploadPhotoDisplay"
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("DataArray", converter: new BytesToImageSourceConverter()));

                return new ViewCell { View = CreateRow(root, image) };
            }
        }

        /// <summary>
        /// The row of a chosen media label: its description.
        /// </summary>
        private sealed class MediaLabelTemplateLoader
        {
            /// <summary>
            /// The page the rows belong to.
            /// </summary>
            internal MediaUploaderPage root;

            /// <summary>
            /// Creates one row as a ViewCell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var label = new Label
                {
                    Margin = new Thickness(16, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 44,
                    VerticalTextAlignment = TextAlignment.Center,
                    AutomationId = "mediaLabelDisplay"
                };
                label.SetBinding(Label.TextProperty, new Binding("Description"));

                return new ViewCell { View = label };
            }
        }

        /// <summary>
        /// The row shown in place of the labels while none is chosen: its placeholder description.
        /// </summary>
        private sealed class EmptyTemplateLoader
        {
            /// <summary>
            /// The page the rows belong to.
            /// </summary>
            internal MediaUploaderPage root;

            /// <summary>
            /// Creates the row as a ViewCell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var label = new Label
                {
                    Margin = new Thickness(16, 0, 0, 4),
                    HeightRequest = 40,
                    VerticalTextAlignment = TextAlignment.Center,
                    AutomationId = "noLabelDisplay"
                };
                label.SetBinding(Label.TextProperty, new Binding("Description"));

                return new ViewCell { View = label };
            }
        }

        /// <summary>
        /// Turns a photo's bytes into an image source; no bytes give no image.
        /// </summary>
        private sealed class BytesToImageSourceConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => value is byte[] bytes ? ImageSource.FromStream(() => new System.IO.MemoryStream(bytes)) : null;

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => throw new System.NotSupportedException();
        }

        /// <summary>
        /// Lays a media row out: the given content, then a button that runs the page's RemoveMedia
        /// with the row's item.
        /// </summary>
        private static View CreateRow(MediaUploaderPage page, View content)
        {
            var removeButton = new Button
            {
                Text = "✕",
                WidthRequest = 44,
                BackgroundColor = Color.Transparent,
                AutomationId = "removeMediaAction"
            };
            removeButton.SetBinding(Button.CommandProperty, new Binding("Model.RemoveMedia", source: page));
            removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16, 4),
                Children = { content, removeButton }
            };
        }
    }
}
