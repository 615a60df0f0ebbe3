/*
 * Builds the row template for the page's schedule task list. Each item becomes a two-row grid: a
 * three-label display bound to the item's properties, with a one-unit divider beneath it. Tapping
 * a row runs the page model's navigation command with the item's id. Colors and the state-to-style
 * converter are looked up in the page resources first, then in the application resources.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTasksPage : BaseAppPage<INewScheduleTasksPageViewModel>
    {
        public NewScheduleTasksPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateScheduleTaskRowTemplate()
        {
            // The factory delegate runs for each realized cell, so every row gets its own grid,
            // display and divider.
            return new DataTemplate(() =>
            {
                // The first row sizes to the task display; the second is fixed at one unit to hold
                // the divider.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                var taskRow = new DefaultThreeRowDisplay();
                taskRow.SetValue(Grid.RowProperty, 0);
                taskRow.BackgroundColor = (Color)FindResource("PrimaryWhite");
                taskRow.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, new Binding("FirstLabelText"));
                taskRow.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, new Binding("SecondLabelText"));
                taskRow.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, new Binding("ThirdLabelText"));
                taskRow.SetValue(DefaultThreeRowDisplay.FirstLabelTextDecorationsProperty, TextDecorations.None);
                taskRow.SetValue(DefaultThreeRowDisplay.SecondLabelTextDecorationsProperty, TextDecorations.None);
                taskRow.SetValue(DefaultThreeRowDisplay.ThirdLabelTextDecorationsProperty, TextDecorations.None);
                taskRow.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, new Binding("ChevronText"));
                taskRow.SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                // The third label's style follows TaskItemState through the converter resource, so
                // a state change restyles only that label.
                taskRow.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextStyleProperty,
                    new Binding("TaskItemState", converter: (IValueConverter)FindResource("TaskItemStateToStyleConvertor")));
                // The chevron stays hidden even though ChevronText is bound.
                taskRow.SetValue(DefaultThreeRowDisplay.ShowChevronProperty, false);
                taskRow.SetBinding(Element.AutomationIdProperty, new Binding("ItemId"));
                // The command comes from the page's Model rather than the row item, and the bound
                // ItemId parameter tells it which task was tapped.
                taskRow.SetBinding(DefaultThreeRowDisplay.CommandProperty,
                    new Binding("Model.NavigateToScheduleTaskDetails", source: NewScheduledTasksContentPage));
                taskRow.SetBinding(DefaultThreeRowDisplay.CommandParameterProperty, new Binding("ItemId"));
                grid.Children.Add(taskRow);

                var divider = new BoxView();
                divider.SetValue(Grid.RowProperty, 1);
                // This matches the one-unit row height set above.
                divider.HeightRequest = 1d;
                divider.BackgroundColor = (Color)FindResource("Color26");
                grid.Children.Add(divider);

                return grid;
            });
        }

        /// <summary>
        /// A page-level entry wins over an application entry with the same key; if neither has the
        /// key, the application dictionary's indexer throws.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
