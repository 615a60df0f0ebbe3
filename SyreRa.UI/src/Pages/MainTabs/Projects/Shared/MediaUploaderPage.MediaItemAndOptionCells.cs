/*
 * Builds the two list cells for the media uploader page in code: a rounded thumbnail for each
 * chosen media item with a remove button on top of it, and a single-line text row for each media
 * option. Both cells look up converters and colours through GetStaticResource. The page's own
 * resources are checked first, then the application's. Each cell binds to the item it displays.
 * The remove button alone reaches back to the page's view model.
 */
using SyreRa.Components.Effects;
using SyreRa.Components.Enums;
using SyreRa.Components.Image;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Contexts.Interfaces.Tabs;
using SyreRa.UI.Entities.Interfaces.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Pages\\MainTabs\\Projects\\Shared\\MediaUploaderPage.xaml")]
    public partial class MediaUploaderPage : BaseAppPage<IMediaUploaderPageViewModel>
	{
		public MediaUploaderPage()
		{
            // Bindings
            Settings = App.ViewSettings;

            // Visual
			InitializeComponent();
		}

		private object GetStaticResource(string key)
		{
			// A key in the page's own dictionary overrides one with the same key in the
			// application dictionary, which is only indexed as a fallback.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}

		private ViewCell CreateMediaItemCell()
		{
			var cell = new ViewCell();
			var grid = new Grid();

			var image = new RoundedImage();
			image.SetBinding(CachedImage.SourceProperty,
				new Binding("DataArray", converter: (IValueConverter)GetStaticResource("BytesToImageSource")));
			image.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);
			image.HeightRequest = 72d;
			image.WidthRequest = 72d;
			image.SetValue(RoundedImage.CornerRadiusProperty, 12f);
			grid.Children.Add(image);

			var removeButton = new Button();
			removeButton.SetValue(Button.ImageProperty, (FileImageSource)"ButtonClose.png");
			// The explicit source makes the command resolve against the page's Model rather than
			// the cell's item, which is the cell's binding context.
			removeButton.SetBinding(Button.CommandProperty, new Binding("Model.RemoveMedia", source: this));
			// The path "." passes the whole bound media item to RemoveMedia.
			removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
			// Image and button share the grid's single cell, so Start and End pin the button to
			// the thumbnail's top-right corner.
			removeButton.VerticalOptions = LayoutOptions.Start;
			removeButton.HorizontalOptions = LayoutOptions.End;
			removeButton.HeightRequest = 20d;
			removeButton.WidthRequest = 20d;
			removeButton.Margin = new Thickness(2d);
			removeButton.Effects.Add(new RemoveButtonImageTintEffect());
			grid.Children.Add(removeButton);

			cell.View = grid;
			return cell;
		}

		private ViewCell CreateMediaOptionCell()
		{
			var cell = new ViewCell { Height = 40d };

			var row = new DefaultOneRowDisplay();
			row.BackgroundColor = (Color)GetStaticResource("Color10");
			row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, new Binding("Description"));
			row.PrimaryTextAutomationId = "primaryTextDisplay";
			row.ShowImageGrid = false;
			row.HeightRequest = 53d;
			row.ShowDecorationText = false;
			row.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryOnly);
			row.HorizontalOptions = LayoutOptions.FillAndExpand;
			row.VerticalOptions = LayoutOptions.CenterAndExpand;
			// Binding AutomationId to TypeId gives each option row its own identifier.
			row.SetBinding(Element.AutomationIdProperty, new Binding("TypeId"));
			row.PrimaryTextLabelWidth = 300d;
			row.RightImageHeight = 11d;
			row.RightImageWidth = 13d;

			cell.View = row;
			return cell;
		}
	}

}
