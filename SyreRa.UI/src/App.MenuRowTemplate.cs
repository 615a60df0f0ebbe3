/*
 * Sets up the application at startup and builds a menu row layout in code. The constructor
 * registers the Syncfusion license, loads the XAML-defined components and resources, and then
 * applies the theme configuration resolved from the Autofac container. LoadDataTemplate returns a
 * grid with an icon, a label, an invisible full-row button and a bottom separator. Each of these
 * binds to the templated parent, so the row takes its Image, Text, Command and CommandParameter
 * from the control that uses it.
 */
using Autofac;
using SyreRa.Core.Entities.Services;
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.Models.ContentViews;
using SyreRa.UI.Entities.Services;
using SyreRa.UI.Entities.Services.Navigation;
using SyreRa.UI.Entities.Services.Theme;
using SyreRa.UI.IoC;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Configuration = SyreRa.UI.Entities.Configuration;

namespace SyreRa.UI
{
	public partial class App : Application
	{
        public App()
		{
            // The Syncfusion license has to be registered before any Syncfusion control is
            // created, so this call comes before InitializeComponent.
            SetupSyncFusionKey();
			InitializeComponent();
            SetupStyleConfiguration();
		}

        /// <summary>
        /// Resolves the theme provider from the shared container and lets it apply its setup.
        /// </summary>
        private void SetupStyleConfiguration()
        {
            var themeConfigurationProvider = Core.Container.Resolve<IAppThemeConfigurationProvider>();

            themeConfigurationProvider.SetupConfiguration();

            // When the small cell value is 12 or less, a Syncfusion Misc theme object is given
            // that value as its font size; larger values leave it untouched.
            if (GridSize.SmallCell.Value <= 12)
            {
                var misc = new Syncfusion.XForms.Theme.Misc();
                misc.FontSize = (double)GridSize.SmallCell.Value;
            }
        }

        private void SetupSyncFusionKey()
        {
            SyncfusionLicenseProvider.RegisterLicense(Configuration.SyncfusionKey);
        }

        protected override void OnStart()
		{
            // Handle when your app starts
        }

		protected override void OnSleep()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
            // Handle when your app resumes
		}

        /// <summary>
        /// The resource lookups throw if the keys Color10, Typo08 or Color07 are missing, so this
        /// depends on InitializeComponent having loaded the resources first.
        /// </summary>
        private View LoadDataTemplate()
        {
            var grid = new Grid
            {
                BackgroundColor = (Color)Resources["Color10"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The first column sizes itself to the icon, and the second column takes all remaining
            // width for the label.
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
            });

            var image = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 23.0,
                HeightRequest = 22.0,
                Margin = new Thickness(15.0, 0.0, 0.0, 0.0)
            };
            // The binding path reads the Image property of the templated parent, not of the
            // binding context.
            image.SetBinding(Image.SourceProperty, new Binding("Image", source: RelativeBindingSource.TemplatedParent));
            Grid.SetColumn(image, 0);
            grid.Children.Add(image);

            var label = new Label
            {
                Style = (Style)Resources["Typo08"],
                Margin = new Thickness(12.0, 0.0, 0.0, 0.0),
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("Text", source: RelativeBindingSource.TemplatedParent));
            Grid.SetColumn(label, 1);
            grid.Children.Add(label);

            // The button is added after the image and label and spans both columns, so it sits on
            // top of them and takes taps anywhere on the row. Its blank text and transparent
            // colours keep it invisible.
            var button = new Button
            {
                Text = " ",
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            button.SetBinding(Button.CommandProperty, new Binding("Command", source: RelativeBindingSource.TemplatedParent));
            button.SetBinding(Button.CommandParameterProperty, new Binding("CommandParameter", source: RelativeBindingSource.TemplatedParent));
            Grid.SetColumn(button, 0);
            Grid.SetColumnSpan(button, 2);
            grid.Children.Add(button);

            // The separator is added last and is one unit high. Its End alignment draws it along
            // the bottom edge across both columns.
            var separator = new BoxView
            {
                BackgroundColor = (Color)Resources["Color07"],
                HeightRequest = 1.0,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return grid;
        }
    }
}
