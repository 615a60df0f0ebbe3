/*
 * Builds the list row for a task's predecessors on the new schedule task details page. A data
 * template creates a ViewCell with a three-line row for each item. The row's texts and third-line
 * style come from the item. Tapping it runs an edit-predecessor command taken from the content
 * page's model, with the item as parameter. Resource lookups try the page first, then the
 * application.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.Bases;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public partial class NewScheduleTaskDetailsPage : BaseAppPage<INewScheduleTaskDetailsPageViewModel>
    {
        public NewScheduleTaskDetailsPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreatePredecessorTemplate()
        {
            // The factory lambda runs once per cell, so each row gets its own bindings. Bindings
            // given no source resolve against that cell's item.
            return new DataTemplate(() =>
            {
                var row = new DefaultThreeRowDisplay
                {
                    AutomationId = "predecessorAction",
                    BackgroundColor = (Color)FindResource("Color10"),
                    HeightRequest = 88d
                };
                row.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, "FirstLabelText");
                row.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, "SecondLabelText");
                row.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, "ThirdLabelText");
                // The third line's style comes from the item's finish date, passed through a
                // converter looked up by key.
                row.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextStyleProperty, new Binding(
                    "FinishDateWithDisplayStatus",
                    converter: (IValueConverter)FindResource("TaskItemFinishDateToStyleConverter"),
                    converterParameter: new Binding("TaskItemDisplayStatus")));
                row.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, "ChevronText");
                row.SetValue(DefaultThreeRowDisplay.ShowChevronProperty, false);
                row.SetValue(DefaultThreeRowDisplay.FirstLabelTextDecorationsProperty, TextDecorations.None);
                row.SetValue(DefaultThreeRowDisplay.SecondLabelTextDecorationsProperty, TextDecorations.None);
                row.SetValue(DefaultThreeRowDisplay.ThirdLabelTextDecorationsProperty, TextDecorations.None);
                // The command comes from the content page rather than the item, so every row
                // shares one command. The "." path passes the whole item as its parameter.
                row.SetBinding(DefaultThreeRowDisplay.CommandProperty, new Binding(
                    "Model.NavigateToEditPredecessor",
                    source: NewScheduledTaskDetailsContentPage));
                row.SetBinding(DefaultThreeRowDisplay.CommandParameterProperty, ".");
                row.SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);

                return new ViewCell { View = row };
            });
        }

        /// <summary>
        /// Page resources win over application resources. A key found in neither returns null, so
        /// the casts in the template need those keys to exist.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var appResources = Application.Current?.Resources;
            return appResources != null && appResources.TryGetValue(key, out value) ? value : null;
        }
    }
}
