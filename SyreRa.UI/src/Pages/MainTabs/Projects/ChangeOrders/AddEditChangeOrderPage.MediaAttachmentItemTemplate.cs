/*
 * Builds the per-item template for the media attachment list and keeps the attachment rotator in
 * step when the view model reports a deleted attachment. The constructor subscribes the removal
 * handler. Each template row binds its text, thumbnail and overlay to the item, and its command to
 * the page's view model. Resource lookups go through FindResource, which checks the page's
 * resources before the application's.
 */
using SyreRa.Components;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddEditChangeOrderPage : BaseAppPage<IAddEditChangeOrderPageViewModel>
	{
		/// <summary>
		/// The handler is attached when the page is built, so deletions reported by the view model
		/// update the list.
		/// </summary>
		public AddEditChangeOrderPage()
		{
			Model.AttachmentDeletedCallback += RemoveMediaAttachment;
		}

		/// <summary>
		/// The model argument is the attachment removed from MediaAttachments, and the rotator's
		/// opacity is set back to 1 after it is removed.
		/// </summary>
		void RemoveMediaAttachment(object sender, object model)
        {
            try
            {
				// this call works around a strange SfRotator quirk where
				// when the width and height request are both provided and are oddly specific the rotator circle will not appear to update on swipe
				// however we can change the opacity of the rotator images and the rotator circle updates
				MediaAttachmentsRotator.Opacity = 0.999;
				MediaAttachments.Remove(model);
				MediaAttachmentsRotator.Opacity = 1;
            }
			catch
			{
            }
        }

		/// <summary>
		/// Each item gets a new DefaultTwoRowDisplay wrapped in a ViewCell, and most bindings
		/// resolve against that item's binding context.
		/// </summary>
		DataTemplate CreateMediaAttachmentItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var display = new DefaultTwoRowDisplay();
				display.SetValue(Element.AutomationIdProperty, "displayMediaItemDisplayAction");
				display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(0, 10, 10, 10));
				display.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding("MediaThumbnailSource"));
				display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
				display.SetBinding(DefaultTwoRowDisplay.OverlayImageSourceProperty,
					new Binding("SpecialFileType", converter: (IValueConverter)FindResource("SpecialFileTypeToOverlayImageConverter")));
				display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";

				// The background is set only when the found resource is a Color; otherwise the
				// display keeps its default.
				var backgroundColor = FindResource("Color10");
				if (backgroundColor is Color color)
					display.BackgroundColor = color;

				display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
				display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
				display.DecorationTextAutomationId = "mediaDecorationTextDisplay";
				// A ChevronText of 2.5 shows as "2.5 MB".
				display.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty, new Binding("ChevronText", stringFormat: "{0} MB"));
				display.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
				display.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
				display.SetValue(DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
				display.SetValue(DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
				display.SetValue(VisualElement.HeightRequestProperty, 65d);
				// The source is this page, so the command comes from the page's view model, while
				// the "." parameter passes the row's own item.
				display.SetBinding(DefaultTwoRowDisplay.CommandProperty, new Binding("Model.HandleMediaAttachmentSelected", source: this));
				display.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, new Binding("."));

				return new ViewCell { View = display };
			});
		}

		/// <summary>
		/// Page resources take precedence over application resources with the same key, and null is
		/// returned when neither has the key.
		/// </summary>
		object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;

			return null;
		}
	}
}
