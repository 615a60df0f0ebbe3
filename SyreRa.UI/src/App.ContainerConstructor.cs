/*
 * Sets up the Xamarin.Forms application at startup. It stores the injected Autofac container and
 * resolved services in the static IoC holder, configures the API timeout and image loading,
 * connects the offline request queue to the change-handling service, and registers the Syncfusion
 * license.
 */
#region Using Directives

using Autofac;
using SyreRa.Components.Resources;
using SyreRa.Components.StartupTasks;
using SyreRa.Core.ApiClients.MobileIntegration;
using SyreRa.Core.Contracts.Repositories;
using SyreRa.Core.Entities.UIModels;
using SyreRa.Core.Services;
using SyreRa.UI.Views;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace SyreRa.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Public Methods

        public App(IContainer container)
            : this()
        {
            IoC.Container = container;
            IoC.Resolver = container.Resolve<IResolver>();
            IoC.NavigationService = container.Resolve<INavigationService>();
        }

        public App()
        {
            InitializeComponent();

            // 30000 ms is a 30-second request timeout.
            ApiEndpoints.RequestTimeoutMs = 30000;

            CachedImage.Configure(config => config.DefaultTransparencyChannelPolicy = TransparencyChannelPolicy.Preserve);

            SvgImage.Register();

            // Requests that the offline queue finishes processing are passed to the resolved
            // change-handling service.
            OfflineRequestQueue.Current.HandleProcessedRequests =
                IoC.Resolver.Resolve<IChangeHandlingService>().HandleProcessedRequests;

            SyncfusionLicenseProvider.RegisterLicense(ApiEndpoints.SyncFusionLicenseKey);
        }

        #endregion
    }
}
