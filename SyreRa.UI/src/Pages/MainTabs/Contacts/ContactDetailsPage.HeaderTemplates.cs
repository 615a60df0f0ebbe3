/*
 * Builds the cells used as list headers on the contact details page: a transparent spacer and a
 * group header whose title, add icon and add command come from bindings. Colors and converters are
 * looked up on the owning page first, then on the application.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
	public partial class ContactDetailsPage : BaseAppPage<IContactDetailsPageViewModel>
	{
		private sealed partial class TransparentHeaderTemplate
		{
			/// <summary>
			/// Returns an empty clear cell that asks for 100 units of height and no less than 60.
			/// </summary>
			internal object LoadDataTemplate()
			{
				StackLayout header = new StackLayout();
				header.MinimumHeightRequest = 60;
				header.HeightRequest = 100;
				header.HorizontalOptions = LayoutOptions.FillAndExpand;
				header.BackgroundColor = Color.Transparent;

				return new ViewCell { View = header };
			}
		}

		private sealed class GroupHeaderTemplate
		{
			internal ContactDetailsPage root;

			internal object LoadDataTemplate()
			{
				StackLayout header = new StackLayout();
				header.BackgroundColor = (Color)FindResource("Color07");

				var item = new DefaultOneRowHeaderDisplay();
				// The group's Key supplies two values: Item1 becomes the upper-cased title and
				// Item2 drives the icon's visibility.
				item.SetBinding(DefaultOneRowHeaderDisplay.HeaderTextProperty, new Binding("Key.Item1", BindingMode.Default, (IValueConverter)FindResource("StringToUpperCaseString")));
				item.RightImageAutomationId = "AddGroupItemIcon";
				item.SetValue(DefaultOneRowHeaderDisplay.RightImageSourceProperty, "AddSmall.png");
				item.SetBinding(DefaultOneRowHeaderDisplay.RightImageVisibilityProperty, new Binding("Key.Item2", BindingMode.Default));
				// The command is read from the Model of the element named
				// ContactDetailsContentPage on root; with root null the source is null.
				item.SetBinding(DefaultOneRowHeaderDisplay.RightImageCommandProperty, new Binding("Model." + nameof(IContactDetailsPageViewModel.NavigateToAddOpportunity), BindingMode.Default, source: root?.FindByName("ContactDetailsContentPage")));

				header.Children.Add(item);
				return new ViewCell { Height = 40, View = header };
			}

			private object FindResource(string key)
			{
				// Page resources take precedence; with no root, only application resources are
				// searched.
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out object value))
					return value;
				return Application.Current.Resources[key];
			}
		}
	}
}
