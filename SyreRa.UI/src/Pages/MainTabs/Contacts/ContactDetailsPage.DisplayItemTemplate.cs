/*
 * Builds the row template for the contact details list, in which each item becomes a ViewCell
 * holding a two-row display above a one-unit separator line. Text and style bind to the list item,
 * while a tap runs a command taken from the page's view model and passes the item along. Colours
 * and the converter come from FindStaticResource, which looks in the page's resources before the
 * application's.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactDetailsPage : BaseAppPage<IContactDetailsPageViewModel>
	{
		private DataTemplate CreateDisplayItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					BackgroundColor = (Color)FindStaticResource("PrimaryWhite"),
					VerticalOptions = LayoutOptions.Start,
					Spacing = 0d
				};

				var display = new DefaultTwoRowDisplay();
				display.SetValue(Element.AutomationIdProperty, "displayItemDisplayAction");
				display.SetValue(DefaultTwoRowDisplay.TextLayoutMarginProperty, new Thickness(16d, 10d, 14d, 10d));
				display.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
				display.PrimaryTextAutomationId = "shortDescriptionDisplay";
				display.BackgroundColor = (Color)FindStaticResource("PrimaryWhite");
				display.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
				display.SecondaryTextAutomationId = "dueDateDisplay";
				display.SetBinding(DefaultTwoRowDisplay.SecondaryTextStyleProperty,
					new Binding("SecondaryTextStyleSelector", converter: (IValueConverter)FindStaticResource("StatusToStyleConvertor")));
				display.DecorationTextAutomationId = "DecorationTextDisplay";
				// The binding source is the page itself, because the cell's binding context is the
				// list item; the next line's "." hands that item to the command as its parameter.
				display.SetBinding(DefaultTwoRowDisplay.CommandProperty, new Binding("Model.DisplayItemSelected", source: this));
				display.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, new Binding("."));
				display.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, false);
				// Only iOS shows the chevron image; other platforms get null, so no image is set.
				display.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty,
					Device.RuntimePlatform == Device.iOS ? "Chevron.png" : null);
				layout.Children.Add(display);

				var separator = new BoxView
				{
					HeightRequest = 1d,
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.Fill,
					BackgroundColor = (Color)FindStaticResource("Color26")
				};
				layout.Children.Add(separator);

				return new ViewCell { View = layout };
			});
		}

		private object FindStaticResource(string key)
		{
			// Page-level entries win over application-level entries with the same key; a key found
			// in neither returns null.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
