/*
 * Builds the list-row template for a purchase order's media attachments and resolves the styling
 * resources it uses. Each row is a two-row display whose image, texts and overlay bind to the
 * attachment item, while its command binds back to the page's view model. Resource lookups check
 * the page first and then the application.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel>
    {
        private DataTemplate CreateMediaAttachmentTemplate()
        {
            // The factory runs once per created cell, so every row gets its own display instance
            // rather than sharing one.
            return new DataTemplate(() =>
            {
                var display = new DefaultTwoRowDisplay();
                display.SetValue(Element.AutomationIdProperty, "displayMediaItemDisplayAction");
                display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(0d, 10d, 10d, 10d));
                display.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding("MediaThumbnailSource"));
                display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
                display.SetBinding(DefaultTwoRowDisplay.OverlayImageSourceProperty, new Binding("SpecialFileType",
                    converter: (IValueConverter)GetStaticResource("SpecialFileTypeToOverlayImageConverter")));
                display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
                display.BackgroundColor = (Color)GetStaticResource("Color10");
                display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
                display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
                display.DecorationTextAutomationId = "mediaDecorationTextDisplay";
                // For a ChevronText value of 2.5, the decoration reads "2.5 MB".
                display.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty, new Binding("ChevronText", stringFormat: "{0} MB"));
                display.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
                display.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                display.SetValue(DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
                display.SetValue(DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
                display.SetValue(VisualElement.HeightRequestProperty, 65d);
                // The source is the page because the item's binding context lacks this command;
                // the path reaches it through the page's Model.
                display.SetBinding(DefaultTwoRowDisplay.CommandProperty, new Binding("Model.HandleMediaAttachmentSelected", source: this));
                // The path "." passes the whole attachment item to the command.
                display.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, new Binding("."));

                return new ViewCell { View = display };
            });
        }

        private object GetStaticResource(string key)
        {
            // Page-level entries override application-level ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
