/*
 * Builds the cell template for attached images: a rounded 72-unit thumbnail and a 20-unit close
 * button share one grid cell, so the button overlays the thumbnail's top-right corner and hands
 * the cell's item to the page's RemoveImage command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.Core.Entities;
using SyreRa.Components.Image;
using SyreRa.Components.Effects;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {
		public ConversationThreadPage ()
		{
			InitializeComponent ();
		}

		private DataTemplate CreateAttachedImageTemplate()
		{
			// The lambda runs once per created cell, so each cell gets its own views and bindings.
			return new DataTemplate(() =>
			{
				var grid = new Grid();

				var image = new RoundedImage();
				// When no dictionary holds the key, the as cast gives null and the bytes reach the
				// binding unconverted.
				image.SetBinding(CachedImage.SourceProperty, new Binding("Image", converter: FindStaticResource("BytesToImageSource") as IValueConverter));
				image.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);
				image.SetValue(VisualElement.HeightRequestProperty, 72d);
				image.SetValue(VisualElement.WidthRequestProperty, 72d);
				image.SetValue(RoundedImage.CornerRadiusProperty, 12f);
				grid.Children.Add(image);

				var removeButton = new Button();
				removeButton.SetValue(Button.ImageProperty, (FileImageSource)"ButtonClose.png");
				removeButton.SetBinding(Button.CommandProperty, new Binding("Model.RemoveImage", source: this.FindByName<object>("ConversationThreadContentPage")));
				// The path . passes the cell's whole bound item as the command parameter.
				removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				removeButton.VerticalOptions = LayoutOptions.Start;
				removeButton.HorizontalOptions = LayoutOptions.End;
				removeButton.HeightRequest = 20;
				removeButton.WidthRequest = 20;
				removeButton.Margin = new Thickness(2);
				removeButton.Effects.Add(new RemoveButtonImageTintEffect());
				grid.Children.Add(removeButton);

				return new ViewCell { View = grid };
			});
		}

		private object FindStaticResource(string key)
		{
			// Page resources are searched before application resources, so a page key shadows an
			// application key of the same name.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}

	}
}
