/*
 * Builds the group header cell for the projects list: a fixed-height ViewCell holding a coloured
 * StackLayout with one header display, whose text binds to the group's Key and is uppercased by a
 * converter. Colours and converters come from FindResource.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using Xamarin.Forms;
namespace SyreRa.UI.Pages.MainTabs.Projects
{
	public sealed partial class ProjectsPage : global::SyreRa.UI.Pages.BaseAppPage<global::SyreRa.UI.Entities.Interfaces.MainTabs.Projects.IProjectsPageViewModel>
	{

		private sealed class GroupHeaderTemplate
		{
			internal object[] parentValues;
			internal global::SyreRa.UI.Pages.MainTabs.Projects.ProjectsPage root;

			public GroupHeaderTemplate()
			{
			}

			internal object LoadDataTemplate()
			{
				var layout = new StackLayout
				{
					BackgroundColor = (Color)FindResource("Color07")
				};

				var headerDisplay = new DefaultOneRowHeaderDisplay();
				// The binding has no explicit source, so it resolves Key against the cell's
				// binding context, which is the group object.
				headerDisplay.SetBinding(
					DefaultOneRowHeaderDisplay.HeaderTextProperty,
					new Binding("Key", converter: (IValueConverter)FindResource("StringToUpperCaseString")));
				headerDisplay.HeaderTextAutomationId = "contactInformationHeader";

				layout.Children.Add(headerDisplay);

				return new ViewCell
				{
					Height = 40d,
					View = layout
				};
			}

			/// <summary>
			/// The first match wins, in this order: each VisualElement in parentValues, then root,
			/// then the application's resources. Entries in parentValues that are not
			/// VisualElements are skipped.
			/// </summary>
			private object FindResource(string key)
			{
				object value;
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						var element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
						{
							return value;
						}
					}
				}

				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
				{
					return value;
				}

				// This is reached only when neither parentValues nor root holds the key.
				return Application.Current.Resources[key];
			}
		}
	}
}
