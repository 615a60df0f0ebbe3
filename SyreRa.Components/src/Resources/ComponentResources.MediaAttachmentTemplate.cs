/*
 * Builds a list cell that shows a media attachment as a two-row display, binding its thumbnail,
 * texts and file-type overlay to properties of the bound item. The converter and color it needs
 * are looked up first through parentValues, then in the application's resources.
 */
using System.Collections.Generic;
using SyreRa.Components.RowDisplays;
using Xamarin.Forms;

namespace SyreRa.Components.Resources {
	public partial class ComponentResources : ResourceDictionary {
		private sealed partial class w {
			internal object LoadDataTemplate () {
				var display = new DefaultTwoRowDisplay ();
				var cell = new ViewCell ();
				display.SetValue (Element.AutomationIdProperty, "displayMediaItemDisplayAction");
				display.SetValue (DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness (0, 10, 10, 10));
				display.SetBinding (DefaultTwoRowDisplay.MainImageSourceProperty, new Binding ("MediaThumbnailSource"));
				display.SetBinding (DefaultTwoRowDisplay.PrimaryTextProperty, new Binding ("PrimaryText"));
				// The cast throws InvalidCastException if the resource under this key is not an
				// IValueConverter.
				var overlayConverter = (IValueConverter)FindResource ("SpecialFileTypeToOverlayImageConverter");
				display.SetBinding (DefaultTwoRowDisplay.OverlayImageSourceProperty, new Binding ("SpecialFileType", converter: overlayConverter));
				display.PrimaryTextAutomationId = "mediaAttachmentNameDisplay";
				display.BackgroundColor = (Color)FindResource ("Color10");
				display.SetBinding (DefaultTwoRowDisplay.SecondaryTextProperty, new Binding ("SecondaryText"));
				display.SecondaryTextAutomationId = "mediaDescriptionDisplay";
				display.SetValue (DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
				display.SetValue (DefaultTwoRowDisplay.LabelVerticalOptionsProperty, LayoutOptions.Start);
				display.SetValue (DefaultTwoRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
				// Fixed row height of 65 units.
				display.SetValue (VisualElement.HeightRequestProperty, 65d);
				cell.View = display;
				return cell;
			}

			/// <summary>
			/// Returns the first match, so an earlier parent shadows later parents and the
			/// application. Throws KeyNotFoundException when no source has the key.
			/// </summary>
			private object FindResource (string key) {
				if (parentValues != null) {
					foreach (var parent in parentValues) {
						// An entry counts only if it is a ResourceDictionary or a VisualElement,
						// whose own Resources is searched. Any other entry is skipped.
						var resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
						if (resources != null && resources.TryGetValue (key, out var value))
							return value;
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out var applicationValue))
					return applicationValue;
				throw new KeyNotFoundException ("StaticResource not found for key " + key);
			}
		}
	}
}
