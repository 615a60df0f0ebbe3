/*
 * Sets up the Xamarin.Forms application. The constructor registers the Syncfusion license, loads
 * the XAML, configures image loading with a custom logger, and then uses the shared
 * CoreInitializer container to show the splash screen as the main page. Start, sleep and resume
 * events are passed to the top page of the navigation stack when that page implements
 * IAppStateAware. Options given at construction go both to the navigation helper and to the splash
 * screen data transfer.
 */
using Autofac;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.CustomLoggers;
using SyreRa.UI.Entities.DataTransfer.AppInit;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using FFImageLoading;
using FFImageLoading.Config;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App(Dictionary<string, object> options = null)
        {
            // Runs first so the license is registered before any Syncfusion control in the XAML or
            // the first page is built.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            this.InitializeComponent();

            // Each platform configures DI using CoreInitializer on app startup.
            // Now that we have instantiated and initialized Xamarin.Forms, let us do the same with image loading service.
            ImageService.Instance.Initialize(new Configuration { Logger = new CustomImageLogger() });

            // Runs last because it relies on the image service being ready and on
            // CoreInitializer.Container having been built by the platform before App is
            // constructed.
            PerformInitialNavigation(options);            
        }

        protected async override void OnStart()
        {
            // Only a NavigationPage root is inspected here; any other root, or none, yields null
            // and no page is notified.
            Page currentPage = (Application.Current?.MainPage as NavigationPage)?.CurrentPage;

            if (currentPage is IAppStateAware appStateAwarePage)
                await appStateAwarePage.OnStartApplicationAsync();
        }

        protected async override void OnSleep()
        {
            Page currentPage = (Application.Current?.MainPage as NavigationPage)?.CurrentPage;

            if (currentPage is IAppStateAware appStateAwarePage)
                await appStateAwarePage.OnSleepApplicationAsync();
        }

        protected async override void OnResume()
        {            
            // To get back to the current page, we need to get the MainPage's current page (our navigation page).
            if (Application.Current.MainPage is NavigationPage navPage)
                await PerformPageOnResume(navPage.CurrentPage);
            else if(Application.Current.MainPage.IsAssigned())
                await PerformPageOnResume(Application.Current.MainPage);
        }

        async Task PerformPageOnResume(Page page)
        {
            if (page is IAppStateAware appStateAwarePage)
                await appStateAwarePage.OnResumeApplicationAsync();
        }

        public void OnExternalAppLinkRequestReceived(Uri uri)
        {
             // Lets code outside the class route a received URI into the protected app-link
             // handler.
             OnAppLinkRequestReceived(uri);
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
        }

        #region Private functions

        void PerformInitialNavigation(Dictionary<string, object> options = null)
        {
            // The initialization of the app resides in the SplashScreen page's view-model.
            IContainer container = CoreInitializer.Container;

            try
            {
                INavigationHelper navigationHelper = container.Resolve<INavigationHelper>();

                // A null dictionary leaves any payload the helper already holds untouched, while
                // the splash data transfer below still receives null.
                if (options != null)
                {
                    navigationHelper.NotificationPayloadOptions = options;
                }

                // Force-update page
                navigationHelper.SendDataToModel<IForceAppUpdatePageViewModel, IExtendedSplashScreenViewModel>(new SplashScreenDataTransfer
                {
                    IsFromRefresh = false,
                    Options = options
                });

                // Main page                
                navigationHelper.SetMainPage<IExtendedSplashScreenViewModel>(this);
            }
            catch(Exception ex)
            {
                // Setup failures are sent to analytics instead of escaping the constructor; the
                // null-conditional skips logging when no service instance is returned.
                IAnalyticsService analyticsService = container.Resolve<IAnalyticsService>();
                analyticsService?.LogException(ex);
            }                        
        }

        #endregion
    }
}
