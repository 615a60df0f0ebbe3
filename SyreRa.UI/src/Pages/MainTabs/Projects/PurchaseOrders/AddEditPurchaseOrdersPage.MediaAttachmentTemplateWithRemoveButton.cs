/*
 * Builds the list row template for purchase order media attachments in code. Each row holds a
 * two-line display with the item's image or file-type icon, name and description, and a small
 * remove button beside it. Row bindings resolve against the attachment item. The remove command is
 * bound against the page itself, and the item is passed as its parameter. Colours and the
 * converter are looked up on the page first and then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Log;
using SyreRa.UI.Entities.Interfaces.Common.Attachments;
using SyreRa.Components.RowDisplays;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel> {

		private DataTemplate CreateMediaAttachmentTemplate() {
			// The factory runs for each cell the list creates, so every row gets its own layout,
			// display and button rather than sharing views.
			return new DataTemplate(() => {
				var layout = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					BackgroundColor = (Color)FindStaticResource("Color10"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand
				};

				var display = new DefaultTwoRowDisplay {
					AutomationId = "displayNewMediaItemDisplayAction"
				};
				display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(0, 10, 10, 10));
				display.SetBinding(DefaultTwoRowDisplay.MainImageSourceWithBytesProperty, new Binding("MainImageWithBytes"));
				display.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty,
					new Binding("MediaExtension", converter: (IValueConverter)FindStaticResource("FileExtensionToFileIconConverter")));
				display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
				display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
				display.BackgroundColor = (Color)FindStaticResource("Color10");
				display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
				display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
				display.SetValue(DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
				display.SetValue(DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
				display.HeightRequest = 65;
				layout.Children.Add(display);

				var removeButton = new Button {
					BackgroundColor = Color.Transparent
				};
				removeButton.SetValue(Button.ImageProperty, (FileImageSource)"CloseDark.png");
				// Setting the source to the page makes the path resolve on the page's model
				// instead of on the row's attachment item, which has no such command.
				removeButton.SetBinding(Button.CommandProperty, new Binding("Model.RemoveMedia", source: this));
				// The "." path binds the row's own binding context, so the command receives the
				// attachment to be removed.
				removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				removeButton.HeightRequest = 22;
				removeButton.WidthRequest = 22;
				removeButton.VerticalOptions = LayoutOptions.FillAndExpand;
				removeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
				removeButton.Margin = new Thickness(0, 0, 8, 0);
				layout.Children.Add(removeButton);

				return new ViewCell { View = layout };
			});
		}

		private object FindStaticResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// If the page has no resource dictionary or lacks the key, the application dictionary
			// is used. Its indexer throws when the key is missing there too.
			return Application.Current.Resources[key];
		}
	}
}
