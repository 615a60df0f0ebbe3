/*
 * Builds one tappable row for the app's conversation options. The row has an icon, a caption and a
 * chevron in a three-column grid, with a one-unit divider along its bottom edge. The icon,
 * caption, command and command parameter come from TemplateBindings to the templated parent's
 * Image, Text, Command and CommandParameter properties.
 */
using SyreRa.UI.Resources;
using Xamarin.Forms;

namespace SyreRa.UI
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Colours and styles are read through the Resources indexer, so each key must already be
        /// defined when this runs, or the lookup throws.
        /// </summary>
        private Grid CreateConversationOptionContent()
        {
            // The two Auto columns size to the icon and the chevron, and the Star column gives the
            // caption all the remaining width.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Resources["Color10"],
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var icon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23d,
                HeightRequest = 22d,
                Margin = new Thickness(15d, 0d, 0d, 0d)
            };
            icon.SetBinding(Image.SourceProperty, new TemplateBinding("Image"));
            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            var caption = new Label
            {
                Style = (Style)Resources["Typo08"],
                Margin = new Thickness(12d, 0d, 0d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            caption.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            Grid.SetColumn(caption, 1);
            grid.Children.Add(caption);

            var chevron = new Image
            {
                Source = ImageSource.FromFile("Chevron.png"),
                Style = (Style)Resources["NewConversationChevronImageStyle"],
                Margin = new Thickness(0d, 0d, 19d, 0d)
            };
            Grid.SetColumn(chevron, 2);
            grid.Children.Add(chevron);

            // The button is transparent and added after the three visible children, so it is drawn
            // above them. Spanning all three columns lets a tap anywhere on the row run the bound
            // command.
            var button = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Text = " ",
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent
            };
            button.SetBinding(Button.CommandProperty, new TemplateBinding("Command"));
            button.SetBinding(Button.CommandParameterProperty, new TemplateBinding("CommandParameter"));
            Grid.SetColumn(button, 0);
            Grid.SetColumnSpan(button, 3);
            grid.Children.Add(button);

            // The divider is added last so it draws over the button. VerticalOptions End with a
            // height of 1 keeps it as a line at the bottom of the row.
            var divider = new BoxView
            {
                HeightRequest = 1d,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = (Color)Resources["Color07"]
            };
            Grid.SetColumn(divider, 0);
            Grid.SetColumnSpan(divider, 3);
            grid.Children.Add(divider);

            return grid;
        }
    }
}
