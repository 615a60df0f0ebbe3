/*
 * Builds the app's Autofac container in a fixed sequence. Client constants are set from the build
 * configuration, then platform, core and UI registrations are added to one builder. The container
 * is built and stored in the static Container, and the UI initializer then registers its elements
 * against it. Every core registration is a single instance, so each interface resolves to one
 * shared object for the container's lifetime. Clear drops the stored container, but only on
 * Android.
 */
using Autofac;
using SyreRa.Core.BackgroundServices.TimeClock;
using SyreRa.Core.Common;
using SyreRa.Core.Data;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.BackgroundServices;
using SyreRa.Core.Entities.Interfaces.BackgroundServices.TimeClock;
using SyreRa.Core.Entities.Interfaces.Common;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Initializers;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Proxies;
using SyreRa.Core.Entities.Interfaces.Proxies.GeoLocationService;
using SyreRa.Core.Entities.Interfaces.Proxies.LocalDatabase;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Auth;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorSettings;
using SyreRa.Core.Entities.Interfaces.Repositories.FinancialServices;
using SyreRa.Core.Entities.Interfaces.Repositories.Permissions;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Repositories.Schedule;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Interfaces.Repositories.TimeClock;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Http;
using SyreRa.Core.Proxies.AppCenter;
using SyreRa.Core.Proxies.GeoLocationService;
using SyreRa.Core.Proxies.LiteDB;
using SyreRa.Core.Repositories;
using SyreRa.Core.Repositories.Auth;
using SyreRa.Core.Repositories.ChangeOrderServices;
using SyreRa.Core.Repositories.ContractorListServices;
using SyreRa.Core.Repositories.ContractorSettings;
using SyreRa.Core.Repositories.FinancialService;
using SyreRa.Core.Repositories.Permissions;
using SyreRa.Core.Repositories.Projects;
using SyreRa.Core.Repositories.Schedule;
using SyreRa.Core.Repositories.SpecsAndSelections;
using SyreRa.Core.Repositories.TasksService;
using SyreRa.Core.Repositories.TimeClock;
using SyreRa.Core.Services;

namespace SyreRa.Core.Initializers
{
    public static class CoreInitializer
    {
        /// <summary>
        /// Null until Init has finished building, and again after Clear on Android; the public
        /// setter lets other code replace it.
        /// </summary>
        public static IContainer? Container { get; set; }

        /// <summary>
        /// Each call creates a new builder and container and replaces Container; the previous
        /// container is not disposed here.
        /// </summary>
        public static void Init(IPlatformInitializer platformInitializer, IUIInitializer iuiInitializer, MSBuildConfiguration buildConfiguration)
        {
            ContainerBuilder builder = new ContainerBuilder();

            // Runs before any registration so that ClientConstants, read later by HttpHelper and
            // UrlResolver when they are resolved, reflect this build configuration.
            ClientConstants.Init(buildConfiguration);

            // Order decides overrides: Autofac uses the last registration for a service by
            // default, so core registrations replace platform ones for the same interface, and UI
            // registrations replace both.
            platformInitializer.InitializePlatform(builder);
            InitializeCore(builder);
            iuiInitializer.InitializeUIImplementations(builder);

            // Build fixes the set of registrations, which is why element registration is given the
            // built container rather than the builder.
            Container = builder.Build();

            //must be last after container is fully built
            iuiInitializer.RegisterElements(Container);
        }

        /// <summary>
        /// The order of these groups only matters when two of them register the same interface.
        /// Autofac resolves constructor dependencies when a component is first resolved, not when
        /// it is registered, so registering a dependency later in this list still works.
        /// </summary>
        static void InitializeCore(ContainerBuilder builder)
        {
            RegisterItemsWithNoDependencies(builder);
            RegisterBasics(builder);
            RegisterServices(builder);
            RegisterServiceDependentItems(builder);
            RegisterRepositories(builder);
        }

        static void RegisterBasics(ContainerBuilder builder)
        {
            // One HttpHelper means one HttpClient shared by every caller; a timeout change
            // requested by one caller rebuilds the client for all.
            builder.RegisterType<HttpHelper>().As<IHttpHelper>().SingleInstance();
            // As a single instance, ConnectivityHelper subscribes to the platform connectivity
            // event once, when it is first resolved.
            builder.RegisterType<ConnectivityHelper>().As<IConnectivity>().SingleInstance();
            builder.RegisterType<ResourcesHelper>().As<IResourcesHelper>().SingleInstance();
        }

        static void RegisterItemsWithNoDependencies(ContainerBuilder builder)
        {
            builder.RegisterType<PersistedDataService>().As<IPersistedDataWrapper>().SingleInstance();
            builder.RegisterType<SecureAccountStorageMigrationService>().As<ISecureAccountStorageMigrationService>().SingleInstance();
            builder.RegisterType<AnalyticsProxy>().As<IAnalyticsProxy>().SingleInstance();
            builder.RegisterType<AppCenterProxy>().As<IAppCenterProxy>().SingleInstance();
            builder.RegisterType<CrashesProxy>().As<ICrashesProxy>().SingleInstance();
            builder.RegisterType<CurrentContactHelper>().As<ICurrentContactHelper>().SingleInstance();
            builder.RegisterType<ProjectFinancialsHelper>().As<IProjectFinancialsHelper>().SingleInstance();
            builder.RegisterType<TimeClockHelper>().As<ITimeClockHelper>().SingleInstance();
            // UrlResolver supplies HttpHelper's base URL at construction.
            builder.RegisterType<UrlResolver>().As<IUrlResolver>().SingleInstance();
            // UserDataHelper is the store HttpHelper reads tokens from and writes refreshed tokens
            // back to.
            builder.RegisterType<UserDataHelper>().As<IUserDataHelper>().SingleInstance();
            builder.RegisterType<CurrentProjectHelper>().As<ICurrentProjectHelper>().SingleInstance();
            builder.RegisterType<GeoLocationProxy>().As<IGeoLocationProxy>().SingleInstance();
            // AppCenterService is what HttpHelper receives as IAnalyticsService for status-code
            // events and logged exceptions.
            builder.RegisterType<AppCenterService>().As<IAnalyticsService>().SingleInstance();
            builder.RegisterType<DataStorageServices>().As<IDataStorageServices>().SingleInstance();
            builder.RegisterType<LiteDBProxy>().As<ILocalDBProxy>().SingleInstance();
        }

        /// <summary>
        /// Repositories are singletons too, so any state they keep lasts as long as the container.
        /// </summary>
        static void RegisterRepositories(ContainerBuilder builder)
        {
            builder.RegisterType<ProjectServiceRepository>().As<IProjectServiceRepository>().SingleInstance();
            builder.RegisterType<LaunchRepository>().As<ILaunchRepository>().SingleInstance();
            builder.RegisterType<ChangeOrderRepository>().As<IChangeOrderRepository>().SingleInstance();
            builder.RegisterType<TimeClockRepository>().As<ITimeClockRepository>().SingleInstance();
            builder.RegisterType<SpecsAndSelectionsRepository>().As<ISpecsAndSelectionsRepository>().SingleInstance();
            builder.RegisterType<ScheduleRepository>().As<IScheduleRepository>().SingleInstance();
            builder.RegisterType<TasksRepository>().As<ITasksRepository>().SingleInstance();
        }

        static void RegisterServiceDependentItems(ContainerBuilder builder)
        {
            builder.RegisterType<FeatureHelper>().As<IFeatureHelper>().SingleInstance();
            builder.RegisterType<PermissionsHelper>().As<IPermissionsHelper>().SingleInstance();
            builder.RegisterType<VersionHelper>().As<IVersionHelper>().SingleInstance();
            // AppStatusHelper is the IAppStatusHelper whose maintenance and offline flags make
            // HttpHelper fail fast with OfflineException.
            builder.RegisterType<AppStatusHelper>().As<IAppStatusHelper>().SingleInstance();
            builder.RegisterType<TasksServiceRepository>().As<ITasksServiceRepository>().SingleInstance();
            builder.RegisterType<ContractorListServiceRepository>().As<IContractorListServiceRepository>().SingleInstance();
            builder.RegisterType<ProjectClientPermissionsRepository>().As<IProjectClientPermissionsRepository>().SingleInstance();
            builder.RegisterType<ProjectClientServiceRepository>().As<IProjectClientServiceRepository>().SingleInstance();
            builder.RegisterType<SpecsAndSelectionsServiceRepository>().As<ISpecsAndSelectionsServiceRepository>().SingleInstance();
            builder.RegisterType<SettingsServiceRepository>().As<ISettingsServiceRepository>().SingleInstance();
            builder.RegisterType<FinancialServiceRepository>().As<IFinancialServiceRepository>().SingleInstance();
        }

        /// <summary>
        /// Services are singletons, so every consumer of an interface here shares one instance,
        /// including any state it holds.
        /// </summary>
        static void RegisterServices(ContainerBuilder builder)
        {
            builder.RegisterType<AuthService>().As<IAuthService>().SingleInstance();
            builder.RegisterType<ContactsService>().As<IContactsService>().SingleInstance();
            builder.RegisterType<FeatureService>().As<IFeatureService>().SingleInstance();
            builder.RegisterType<PermissionsService>().As<IPermissionsService>().SingleInstance();
            builder.RegisterType<ProjectClientService>().As<IProjectClientService>().SingleInstance();
            builder.RegisterType<ProjectFinancialsService>().As<IProjectFinancialsService>().SingleInstance();
            builder.RegisterType<SettingsService>().As<ISettingsService>().SingleInstance();
            builder.RegisterType<TimeClockService>().As<ITimeClockService>().SingleInstance();
            builder.RegisterType<VersionService>().As<IVersionService>().SingleInstance();
            builder.RegisterType<CommunicationService>().As<ICommunicationService>().SingleInstance();
            builder.RegisterType<TasksService>().As<ITasksService>().SingleInstance();
            builder.RegisterType<ChangeOrdersService>().As<IChangeOrdersService>().SingleInstance();
            builder.RegisterType<ScheduleService>().As<IScheduleService>().SingleInstance();
            builder.RegisterType<PurchaseOrderService>().As<IPurchaseOrderService>().SingleInstance();
            builder.RegisterType<ContractorListService>().As<IContractorListService>().SingleInstance();
            builder.RegisterType<FilesService>().As<IFilesService>().SingleInstance();
            builder.RegisterType<SpecsAndSelectionsService>().As<ISpecsAndSelectionsService>().SingleInstance();
            builder.RegisterType<BudgetedHoursService>().As<IBudgetedHoursService>().SingleInstance();
            builder.RegisterType<TimeClockQueueMessagingService>().As<ITimeClockQueueMessagingService>().SingleInstance();
            // SyreRaJobManager is registered only as ISyreRaJobManager and, like the rest, is
            // created when first resolved rather than at registration.
            builder.RegisterType<SyreRaJobManager>().As<ISyreRaJobManager>().SingleInstance();
        }

        /// <summary>
        /// Does nothing outside Android. On Android it only drops the reference and does not
        /// dispose the container, so singletons already resolved from it live on while referenced
        /// elsewhere, and the next Init builds fresh ones.
        /// </summary>
        public static void Clear()
        {
            if (ClientConstants.BuildConfiguration.Platform != BuildPlatforms.Android)
                return;
            Container = null;
        }
    }
}
