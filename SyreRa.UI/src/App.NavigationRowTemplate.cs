/*
 * Builds a reusable control template for a tappable navigation row. It is a two-column grid that
 * shows the templated control's Text beside a chevron. An invisible button covers the row and
 * forwards taps to the control's Command and CommandParameter, and a one-unit separator runs along
 * the bottom. Every binding uses the templated parent, so each row supplies its own values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private ControlTemplate CreateNavigationRowTemplate()
        {
            // The factory runs each time the template is applied, so every row gets fresh views,
            // and the Resources lookups and casts happen then rather than when this method is
            // called.
            return new ControlTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = (Color)Resources["Color10"]
                };
                // Column 0 takes the remaining width for the label, and column 1 sizes to the
                // chevron.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding("Text", source: RelativeBindingSource.TemplatedParent));
                label.Style = (Style)Resources["Typo08"];
                label.Margin = new Thickness(12, 0, 0, 0);
                label.HorizontalOptions = LayoutOptions.StartAndExpand;
                label.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(label);

                var chevron = new Image
                {
                    Source = ImageSource.FromFile("Chevron.png"),
                    Style = (Style)Resources["NewConversationChevronImageStyle"],
                    Margin = new Thickness(0, 0, 19, 0)
                };
                Grid.SetColumn(chevron, 1);
                grid.Children.Add(chevron);

                // Added after the label and chevron so it sits above them and receives the taps,
                // and spanning both columns makes the whole row clickable.
                var button = new Button
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(button, 0);
                Grid.SetColumnSpan(button, 2);
                button.SetBinding(Button.CommandProperty, new Binding("Command", source: RelativeBindingSource.TemplatedParent));
                button.SetBinding(Button.CommandParameterProperty, new Binding("CommandParameter", source: RelativeBindingSource.TemplatedParent));
                button.Text = " ";
                button.BackgroundColor = Color.Transparent;
                button.BorderColor = Color.Transparent;
                grid.Children.Add(button);

                // Added last, so it draws over the button's bottom edge, and VerticalOptions End
                // pins it to the grid's bottom.
                var separator = new BoxView
                {
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = (Color)Resources["Color07"]
                };
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                return grid;
            });
        }
    }
}
