/*
 * Builds in code the template for one struck-through task row: a three-line row over a one-unit
 * divider, inside a two-row grid. Texts, style and automation id bind to each item's properties,
 * while the tap command binds through the page element named "NewScheduledTasksContentPage".
 * Colors and converters are looked up first in the page's resources, then in the application's.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public partial class NewScheduleTasksPage : BaseAppPage<INewScheduleTasksPageViewModel>
    {
        private object LoadDataTemplate()
        {
            // All three labels get strikethrough, and the chevron is hidden.
            var taskRow = new DefaultThreeRowDisplay
            {
                BackgroundColor = (Color)FindStaticResource("PrimaryWhite"),
                FirstLabelTextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Strikethrough"),
                SecondLabelTextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Strikethrough"),
                ThirdLabelTextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Strikethrough"),
                ChevronVerticalOptions = LayoutOptions.Start,
                ShowChevron = false,
            };
            Grid.SetRow(taskRow, 0);
            taskRow.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, new Binding("FirstLabelText"));
            taskRow.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, new Binding("SecondLabelText"));
            taskRow.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, new Binding("ThirdLabelText"));
            taskRow.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, new Binding("ChevronText"));
            // The converter maps the finish date to a label style and receives a Binding object
            // for TaskItemDisplayStatus as its parameter.
            taskRow.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextStyleProperty, new Binding
            {
                Path = "FinishDateWithDisplayStatus",
                Converter = (IValueConverter)FindStaticResource("TaskItemFinishDateToStyleConverter"),
                ConverterParameter = new Binding
                {
                    Path = "TaskItemDisplayStatus"
                }
            });
            taskRow.SetBinding(Element.AutomationIdProperty, new Binding
            {
                Path = "ItemId"
            });
            // An explicit Source makes the command path resolve against the page element rather
            // than the row's item.
            taskRow.SetBinding(DefaultThreeRowDisplay.CommandProperty, new Binding
            {
                Source = this.FindByName<object>("NewScheduledTasksContentPage"),
                Path = "Model.NavigateToScheduleTaskDetails"
            });
            // The item's ItemId is passed to the command, so it knows which task was tapped.
            taskRow.SetBinding(DefaultThreeRowDisplay.CommandParameterProperty, new Binding
            {
                Path = "ItemId"
            });

            var divider = new BoxView { HeightRequest = 1, BackgroundColor = (Color)FindStaticResource("Color26") };
            Grid.SetRow(divider, 1);

            // Row 0 sizes to the task row, and row 1 is fixed at 1 to match the divider's
            // HeightRequest.
            return new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) },
                },
                Children =
                {
                    taskRow,
                    divider,
                }
            };
        }

        private object FindStaticResource(string key)
        {
            // Uses the page's resources if they hold the key, or else the application's, whose
            // indexer throws if the key is missing there too.
            return Resources != null && Resources.TryGetValue(key, out var value)
                ? value
                : Application.Current.Resources[key];
        }
    }
}
