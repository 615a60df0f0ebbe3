/*
 * Sets up the application and builds three code-defined state templates: an error view with a
 * retry action, a full-area loading overlay and a compact inline loading indicator. The App
 * constructor registers the Syncfusion license before XAML initialization. Each template method
 * returns a factory, so the views and the colour lookups in Resources are created each time a
 * template is inflated, not when the method runs.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.Services;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Core.Interfaces.Services;
using SyreRa.UI.Core.Services;
using SyreRa.UI.Services;
using Autofac;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            // Registering before InitializeComponent means the license is in place before any
            // controls declared in the app's XAML are created.
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(PrivateStaticStore.Get("syncfutionLicense"));

            InitializeComponent();
        }

        private ControlTemplate CreateErrorStateTemplate()
        {
            // The lambda runs per inflation, so every error view gets its own translated subtitle,
            // and a missing "PrimaryWhite" resource would fail only at that point.
            return new ControlTemplate(() =>
            {
                var errorStateView = new DefaultErrorStateView
                {
                    AutomationId = "errorStateView",
                    SubtitleErrorText = (string)new TranslateExtension { Key = "DefaultErrorMessage" }.ProvideValue(null)
                };
                // TemplateBinding resolves against the templated parent, so Retry runs whatever
                // ReloadWebView command the host control's BindingContext exposes.
                errorStateView.SetBinding(DefaultErrorStateView.RetryCommandProperty, new TemplateBinding("BindingContext.ReloadWebView"));

                var grid = new Grid
                {
                    BackgroundColor = (Color)Resources["PrimaryWhite"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(errorStateView);
                return grid;
            });
        }

        private DataTemplate CreateLoadingStateTemplate()
        {
            return new DataTemplate(() =>
            {
                var busyIndicator = new ActivityIndicator
                {
                    StyleId = "BusyIndicator",
                    IsRunning = true,
                    IsVisible = true,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = (Color)Resources["Color03"],
                    HeightRequest = 60d,
                    WidthRequest = 60d
                };

                // Fill layout and the opaque "Color07" background let this overlay cover the
                // content it replaces, with the 60 by 60 indicator centred.
                var grid = new Grid
                {
                    BackgroundColor = (Color)Resources["Color07"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.Children.Add(busyIndicator);
                return grid;
            });
        }

        private DataTemplate CreateInlineLoadingTemplate()
        {
            return new DataTemplate(() =>
            {
                var busyIndicator = new ActivityIndicator
                {
                    StyleId = "BusyIndicator",
                    IsRunning = true,
                    IsVisible = true,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Color = (Color)Resources["Color03"],
                    HeightRequest = 30d,
                    WidthRequest = 60d
                };

                // Unlike the full-area template, this grid is transparent and only horizontally
                // centred, so the 60-wide by 30-high indicator sits inline without hiding
                // neighbouring content.
                var grid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.Children.Add(busyIndicator);
                return grid;
            });
        }
    }
}
