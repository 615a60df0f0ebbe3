/*
 * Builds two list templates in code: a group header row showing each group's Key through a
 * converter, and a centred two-line placeholder for an empty list. Both get their colours, styles
 * and converter from GetStaticResource, which checks the page's resources before the
 * application's.
 */
using Xamarin.Forms;

using Autofac;

using SyreRa.Components.Chat;
using SyreRa.UI.Entities.ViewModels.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.ViewModels.Items;
using SyreRa.UI.Entities.Messages.Common;
using Xamarin.Forms.Xaml;


namespace SyreRa.UI.Pages.MainTabs.Communications {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel> {

		private DataTemplate CreateGroupHeaderTemplate() {
			return new DataTemplate(() => {
				var headerGrid = new Grid {
					BackgroundColor = GetStaticResource<Color>("PrimaryWhite"),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				var headerLabel = new Label();
				// The binding reads Key from each group's binding context, so the grouped items
				// must expose a Key property; the label shows the converter's output.
				headerLabel.SetBinding(Label.TextProperty, new Binding("Key", converter: GetStaticResource<IValueConverter>("HeaderDateTimeToPrettyElapsedTime")));
				headerLabel.Style = GetStaticResource<Style>("ConversationThreadHeaderLabelStyle");
				headerGrid.Children.Add(headerLabel);

				// The header is wrapped in a ViewCell with a fixed height of 15.
				return new ViewCell {
					Height = 15d,
					View = headerGrid
				};
			});
		}

		private DataTemplate CreateEmptyViewTemplate() {
			// Unlike the header, this template returns a bare layout rather than a cell.
			return new DataTemplate(() => {
				var emptyLayout = new StackLayout {
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};

				emptyLayout.Children.Add(new Label {
					Text = "No comments yet,",
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Style = GetStaticResource<Style>("Typo34")
				});

				emptyLayout.Children.Add(new Label {
					Text = "Send one to start a conversation!",
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Style = GetStaticResource<Style>("Typo34")
				});

				return emptyLayout;
			});
		}

		private T GetStaticResource<T>(string key) {
			// Page resources are checked first, so a page-level key overrides an application-level
			// key with the same name.
			if (Resources != null && Resources.TryGetValue(key, out var value)) {
				return (T)value;
			}
			// A key missing from the application dictionary throws here, and a value of another
			// type fails the cast.
			return (T)Application.Current.Resources[key];
		}
	}
}
