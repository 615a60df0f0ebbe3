/*
 * Builds the list rows for media items as ViewCells that wrap a DefaultTwoRowDisplay, with its
 * thumbnail, texts and overlay bound to the row's binding context. Both cell builders get a
 * converter and a color through FindStaticResource, which checks this dictionary first and then
 * the application's resources. The bytes variant binds its thumbnail from a different property and
 * sets no decoration text or right image.
 */
using System.Collections.Generic;
using SyreRa.Components.RowDisplays;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComponentResources : ResourceDictionary
    {
        public ComponentResources()
        {
            // This loads the XAML-declared entries that FindStaticResource looks up, so it must
            // run before either cell builder.
            InitializeComponent();
        }

        private ViewCell CreateMediaItemCell()
        {
            var display = new DefaultTwoRowDisplay();
            display.SetValue(Element.AutomationIdProperty, "displayMediaItemDisplayAction");
            // The Thickness order is left, top, right, bottom, so the text gets no left margin and
            // 10 on the other three sides.
            display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(0, 10, 10, 10));
            display.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding("MediaThumbnailSource"));
            display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
            // The converter maps the row's SpecialFileType to an overlay image; if its key is
            // absent, cell creation throws KeyNotFoundException.
            display.SetBinding(DefaultTwoRowDisplay.OverlayImageSourceProperty,
                new Binding("SpecialFileType", converter: (IValueConverter)FindStaticResource("SpecialFileTypeToOverlayImageConverter")));
            display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
            display.BackgroundColor = (Color)FindStaticResource("Color10");
            display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
            display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
            display.DecorationTextAutomationId = "mediaDecorationTextDisplay";
            // The string format appends the unit, so a ChevronText of 2.5 is shown as "2.5 MB".
            display.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty, new Binding("ChevronText", stringFormat: "{0} MB"));
            display.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
            display.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
            display.SetValue(DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
            display.SetValue(DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
            // Rows get a fixed requested height of 65 device-independent units.
            display.SetValue(VisualElement.HeightRequestProperty, 65d);

            return new ViewCell { View = display };
        }

        private ViewCell CreateMediaItemWithBytesCell()
        {
            var display = new DefaultTwoRowDisplay();
            display.SetValue(Element.AutomationIdProperty, "displayMediaItemDisplayAction");
            display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(0, 10, 10, 10));
            // Unlike CreateMediaItemCell, the thumbnail binds to ThumbnailImageWithBytes through
            // the bytes-based image property.
            display.SetBinding(DefaultTwoRowDisplay.MainImageSourceWithBytesProperty, new Binding("ThumbnailImageWithBytes"));
            display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
            display.SetBinding(DefaultTwoRowDisplay.OverlayImageSourceProperty,
                new Binding("SpecialFileType", converter: (IValueConverter)FindStaticResource("SpecialFileTypeToOverlayImageConverter")));
            display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
            display.BackgroundColor = (Color)FindStaticResource("Color10");
            display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
            display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
            display.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
            display.SetValue(DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
            display.SetValue(DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
            display.SetValue(VisualElement.HeightRequestProperty, 65d);

            return new ViewCell { View = display };
        }

        private object FindStaticResource(string key)
        {
            // The local dictionary is checked first, so a key defined here takes precedence over
            // the same key at application level.
            if (TryGetValue(key, out var value))
                return value;

            // Application.Current can be null, so the fallback lookup is guarded.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // A missing key throws instead of returning null, so the callers' casts never receive
            // null for an absent key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
