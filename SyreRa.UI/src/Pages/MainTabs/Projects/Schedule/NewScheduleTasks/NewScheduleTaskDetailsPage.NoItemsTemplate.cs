/*
 * Builds a template for a single row that shows a centred placeholder label on a coloured band,
 * tagged for UI automation as the no-items display. The constructor loads the page's XAML, which
 * provides the resources the template reads.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTaskDetailsPage : BaseAppPage<INewScheduleTaskDetailsPageViewModel>
    {
        public NewScheduleTaskDetailsPage()
        {
            // Loads the XAML content and its Resources dictionary, which the template's lookups
            // depend on.
            InitializeComponent();
        }

        /// <summary>
        /// The lambda runs once for each cell created, not here. The Resources indexer throws if
        /// Color10 or Typo08 is missing.
        /// </summary>
        private DataTemplate LoadDataTemplate()
            => new DataTemplate(() =>
            {
                var innerStackLayout = new StackLayout
                {
                    BackgroundColor = (Color)Resources["Color10"],
                    VerticalOptions = LayoutOptions.Start,
                };
                var innerLabel = new Label
                {
                    Margin = new Thickness(16, 0, 0, 4),
                    AutomationId = "noItemsDisplay",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)Resources["Typo08"],
                    HeightRequest = 40,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // The path is resolved against whatever BindingContext the created cell ends up
                // with.
                innerLabel.SetBinding(Label.TextProperty, "EmptyPlaceHolderText");

                innerStackLayout.Children.Add(innerLabel);

                // A ViewCell is returned so the template can be used wherever a Cell is expected.
                return new ViewCell { View = innerStackLayout };
            });
    }
}
