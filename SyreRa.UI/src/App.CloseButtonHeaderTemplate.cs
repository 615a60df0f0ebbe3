/*
 * Sets up the application and builds a reusable header view. The constructor loads the XAML
 * resources, configures the component and core service layers, and adjusts image loading; if setup
 * fails, it routes through DisplayAlertMessageAndCloseApp, which reports the error and asks the
 * dialog service for an alert before the main page is assigned.
 * LoadCloseButtonHeaderTemplateContent builds a three-column grid in code whose bindings resolve
 * against the templated parent, so the header reads its command and texts from whatever control
 * applies the template.
 */
using System;
using FFImageLoading;
using Autofac;
using Syncfusion.Licensing;
using Xamarin.Forms;
using SyreRa.UI.Entities;
using FFImageLoading.Forms;
using SyreRa.Components.Buttons;
using SyreRa.Components.Content;
using System.Collections.Generic;
using System.Reflection;
using SyreRa.Core;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Resources;
using SyreRa.Core.Services.ErrorReporting;
using Xamarin.Forms.Xaml;
using SyreRa.Core.Utilities;

namespace SyreRa.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App (IContainer container, SyreRaSettings settings)
        {
            // Must run first, because the header builder below reads colours from Resources, which
            // this call fills from the XAML.
            InitializeComponent();
            
            // Component settings receive the shared settings plus this assembly and the executing
            // assembly, ahead of core service setup.
            SyreRa.Components.ComponentSettings.SetUpComponents(settings, Assembly.GetAssembly(typeof(App)), Assembly.GetExecutingAssembly());
            SyreRaCoreManager.SetUpCoreServices(container);
            
            try
            {
                // With a running application, EXIF handling in the image loader is switched off,
                // including orientation reading; without one, a MockApplication is installed as
                // Current instead.
                if (Current != null){
                    ImageService.Instance.Config.ExifOptions.IsEnabled = false;
                    ImageService.Instance.Config.ExifOptions.ReadOrientation = false;
                }
                else
                {
                    // Create a Mock Application since we don't have a Current application and we need to perform the above so the UI tests will work without erroring.
                    Xamarin.Forms.Application.Current = new MockApplication();
                }
            }
            catch (System.InvalidOperationException e)
            {
                // Only an InvalidOperationException with exactly this message becomes a user
                // alert; any other InvalidOperationException is rethrown.
                if (e.Message == "Application.Current is null.")
                {
                    DisplayAlertMessageAndCloseApp(SyreRa.Core.Resources.ExceptionMessages.CouldNotLoadApplicationCurrent(SyreRaCoreManager.AppFullName));
                }
                else
                {
                    throw e;
                }
            }
            catch (Exception e)
            {
                //Any other exceptions we are not sure how to handle so Alert with option to copy exception message to clipboard for support ticket submission
                DisplayAlertMessageAndCloseApp(CommonResources.UnhandledAppExceptionMessage(e.Message));
            }

            // Reached on every path that does not rethrow, including after the alert path has run.
            MainPage = new MainPage();
        }

        private void DisplayAlertMessageAndCloseApp(string alertMessageToDisplay)
        {
            // Ensures Current is non-null so that its MainPage can be assigned further down.
            if (Xamarin.Forms.Application.Current == null)
            {
                Xamarin.Forms.Application.Current = new MockApplication();
            }

            try
            {
                // Report the exception before displaying the alert.
                ServiceManager.MobileErrorReportingService.ReportToErrorService("Fatal exception at startup", ErrorReportingSeverityLevels.Fatal, alertMessageToDisplay);
                
                // The dialog service is read before the main page is replaced, and both happen
                // before the alert is requested.
                var dialogService = ServiceManager.DialogService;
                
                // A blank ContentPage becomes the main page before the alert is requested.
                Xamarin.Forms.Application.Current.MainPage = new ContentPage();
                
                dialogService.ShowAlertMessageAndCloseApp(CommonResources.UnhandledAppExceptionTitle,
                    alertMessageToDisplay,
                    SyreRaCoreManager.AppFullName, CommonResources.OkButton);
            }
            catch (NullReferenceException e)
            {
                // Application.Current is not null, however no main page has been set;
                return;
            }
            catch (Exception e)
            {
                // Failures other than a NullReferenceException propagate to the caller.
                throw e;
            }
        }

        /// <summary>
        /// Builds the header template content with a close button, a title and a subtitle bound to the templated parent.
        /// </summary>
        private View LoadCloseButtonHeaderTemplateContent()
        {
            // The colour keys used in this method must exist in the application's Resources, or
            // the indexer lookup fails before the cast.
            var headerGrid = new Grid
            {
                Padding = new Thickness(16, 10),
                BackgroundColor = (Color)Resources["PrimaryWhite"],
                ColumnSpacing = 16,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Binding to the templated parent makes CloseSheetCommand, TitleText and SubTitleText
            // resolve on the control that uses this template.
            headerGrid.SetBinding(BindableObject.BindingContextProperty, new Binding { Source = RelativeBindingSource.TemplatedParent });
            // Three columns: an Auto column for the close button, a Star column for the titles,
            // and an Auto column for the presented content.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // A fixed 25 by 25 tap target, aligned left and centred vertically in the first
            // column.
            var closeButton = new SvgImageButton
            {
                HeightRequest = 25,
                WidthRequest = 25,
                AutomationId = "closeButton",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(closeButton, 0);
            closeButton.SetBinding(SvgImageButton.CommandProperty, "CloseSheetCommand");
            closeButton.SetValue(CachedImage.AspectProperty, Aspect.AspectFit);
            // The resource path string is converted to an image source at runtime, because no XAML
            // type conversion happens in code.
            closeButton.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://SyreRa.UI.Resources.icon-times.svg"));
            headerGrid.Children.Add(closeButton);

            // The title stack fills the middle column on iOS but starts and expands on Android.
            var titleStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = new OnPlatform<LayoutOptions>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = LayoutOptions.FillAndExpand },
                        new On { Platform = new List<string> { Device.Android }, Value = LayoutOptions.StartAndExpand }
                    }
                }
            };
            Grid.SetColumn(titleStack, 1);

            // A small single-line title that truncates at its tail; the subtitle below it is
            // larger and bold.
            var titleText = new Label
            {
                AutomationId = "TitleLabelDisplay",
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 12,
                MaxLines = 1,
                TextColor = (Color)Resources["DarkTextGrayColor"]
            };
            titleText.SetBinding(Label.TextProperty, "TitleText");
            titleStack.Children.Add(titleText);

            var subTitleText = new Label
            {
                AutomationId = "SubTitleDisplay",
                FontSize = 18,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)Resources["OfflineAlertViewDescriptionTextColor"]
            };
            subTitleText.SetBinding(Label.TextProperty, "SubTitleText");
            titleStack.Children.Add(subTitleText);

            headerGrid.Children.Add(titleStack);

            // Shows the templated control's own content in the right column.
            var contentPresenter = new ContentPresenter();
            Grid.SetColumn(contentPresenter, 2);
            headerGrid.Children.Add(contentPresenter);

            return headerGrid;
        }
    }
}
