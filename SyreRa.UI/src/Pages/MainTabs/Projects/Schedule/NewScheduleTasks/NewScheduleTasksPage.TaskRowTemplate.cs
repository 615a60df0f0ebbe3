/*
 * Builds the view for one task row: a grid whose top row is a three-label display bound to the
 * current item and whose bottom row is a thin divider. Every binding reads from the item's binding
 * context except the tap command, which reads from the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Core.Entities.Common;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
	public partial class NewScheduleTasksPage : BaseAppPage<INewScheduleTasksPageViewModel>
	{
		Grid LoadDataTemplate()
		{
			// The first row sizes to the label content, and the second is fixed at one unit to
			// hold the divider.
			var grid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength(1) },
				},
			};

			var rowDisplay = new DefaultThreeRowDisplay()
			{
				BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"],
				FirstLabelTextDecorations = TextDecorations.None,
				SecondLabelTextDecorations = TextDecorations.None,
				ThirdLabelTextDecorations = TextDecorations.None,
				ChevronVerticalOptions = LayoutOptions.Start,
				ShowChevron = false,
			};
			Grid.SetRow(rowDisplay, 0);
			rowDisplay.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, "FirstLabelText");
			rowDisplay.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, "SecondLabelText");
			rowDisplay.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, "ThirdLabelText");
			rowDisplay.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, "ChevronText");
			// ItemId doubles as the automation identifier, so each row can be told apart in UI
			// automation.
			rowDisplay.SetBinding(Element.AutomationIdProperty, "ItemId");
			// Setting source to the page resolves the command from the page's Model rather than
			// from the row item, and ItemId on the next line is passed as the parameter, so the
			// command receives the tapped task's id.
			rowDisplay.SetBinding(DefaultThreeRowDisplay.CommandProperty, new Binding("Model.NavigateToScheduleTaskDetails", source: this));
			rowDisplay.SetBinding(DefaultThreeRowDisplay.CommandParameterProperty, "ItemId");
			grid.Children.Add(rowDisplay);

			var divider = new BoxView
			{
				BackgroundColor = (Color)Application.Current.Resources["Color26"],
				HeightRequest = 1,
			};
			Grid.SetRow(divider, 1);
			grid.Children.Add(divider);

			return grid;
		}
	}
}
