/*
 * Fills an Autofac ContainerBuilder with shared services and the app's page view models, each
 * mapped from the class to its interface. InitializeUIImplementations first runs RegisterBasics,
 * which does real work during registration: it configures the object mapper and fetches the job
 * manager from Shiny. It then runs RegisterAllModels, which calls one static method per feature
 * area. Every registration here is SingleInstance, so each resolve of a service returns the object
 * created on its first resolve for the container's lifetime. Some view models are registered under
 * ParentPageKey values so different entry points get different instances, and derived classes
 * supply RegisterElements, which works on the built container.
 */
using Autofac;
using AutoMapper;
using SyreRa.Core.BackgroundServices.TimeClock;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.BackgroundServices.TimeClock;
using SyreRa.Core.Entities.Interfaces.Initializers;
using SyreRa.Core.Entities.Mapping;
using SyreRa.UI.Entities.Implementations;
using SyreRa.UI.Entities.Implementations.Common;
using SyreRa.UI.Entities.Implementations.DisplayConversion;
using SyreRa.UI.Entities.Implementations.Location;
using SyreRa.UI.Entities.Implementations.Navigation;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DisplayConversion;
using SyreRa.UI.Entities.Interfaces.Location;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.JobLogs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.Mapping;
using SyreRa.UI.Entities.PageModels;
using SyreRa.UI.Entities.PageModels.Auth;
using SyreRa.UI.Entities.PageModels.MainTabs;
using SyreRa.UI.Entities.PageModels.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Files;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.JobLogs;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.PageModels.MainTabs.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Entities.PageModels.Shared;
using Shiny;
using Shiny.Jobs;

namespace SyreRa.UI.Entities.Initializers
{
    /// <summary>
    /// Abstract, so it is only used through a derived class, which inherits all registrations below
    /// and must implement RegisterElements.
    /// </summary>
    public abstract class ImplementationsInitializer : IUIInitializer
    {
        /// <summary>
        /// Virtual: an override that never calls the base method loses every registration made
        /// here. For the same unkeyed service, Autofac resolves the last registration, so an
        /// override that registers after calling the base replaces a default from this class, while
        /// one that registers before the call is itself replaced.
        /// </summary>
        public virtual void InitializeUIImplementations(ContainerBuilder builder)
        {
            // Order between these two calls does not change how constructors are satisfied, since
            // Autofac looks up dependencies only at resolve time. RegisterBasics does its mapper
            // and Shiny work immediately, though, so any failure there stops the view models from
            // being registered.
            RegisterBasics(builder);
            RegisterAllModels(builder);
        }

        /// <summary>
        /// Gets a built container rather than the builder, so nothing more can be registered at
        /// this point; anything done here can only resolve what the builder already held.
        /// </summary>
        public abstract void RegisterElements(IContainer container);

        /// <summary>
        /// The groups do not depend on each other's registrations. Moving them around changes
        /// nothing unless a service is later registered twice under the same key, or twice without
        /// one, because the later registration would then win.
        /// </summary>
        private static void RegisterAllModels(ContainerBuilder builder)
        {
            RegisterContactsModels(builder);
            RegisterCeoDashboardModels(builder);
            RegisterCommunicationModels(builder);
            RegisterProjectsModels(builder);
            RegisterTasksModels(builder);
            RegisterTimeClockModels(builder);
            RegisterStandAloneModels(builder);
        }

        private static void RegisterBasics(ContainerBuilder builder)
        {
            // The UI-layer Automap is only passed to the Core Automap's constructor and is never
            // registered itself; the container receives just the Core object's Mapper.
            var partialMapper = new SyreRa.UI.Entities.Mapping.Automap();
            var automap = new SyreRa.Core.Entities.Mapping.Automap(partialMapper);
            // Initialize runs before Mapper is read on the next step, so the instance put into the
            // container is the one Mapper holds after initialization.
            automap.Initialize();

            // RegisterInstance stores this exact object, so every consumer shares the one mapper
            // set up here; for an instance registration SingleInstance keeps that sharing and
            // creates nothing new.
            builder.RegisterInstance(automap.Mapper).SingleInstance();

            // The job manager is resolved from Shiny's own host at the moment this runs, so
            // Shiny's host must already be set up before InitializeUIImplementations is called.
            // Registering the resolved object means Autofac hands out that same job manager rather
            // than building another, so code using either container reaches one instance.
            var jobManager = ShinyHost.Resolve<IJobManager>();
            builder.RegisterInstance(jobManager).SingleInstance();

            // As a singleton, every consumer of ITimeClockQueueMessagingService gets the same
            // object and shares whatever state it keeps; the instance is created on first resolve,
            // not here.
            builder.RegisterType<TimeClockQueueMessagingService>().As<ITimeClockQueueMessagingService>().SingleInstance();

            // Each helper gets one lazily created instance. Because the view models that receive
            // them are singletons too, a helper injected into a view model stays referenced for
            // the container's whole lifetime.
            builder.RegisterType<DateTimeHelper>().As<IDateTimeHelper>().SingleInstance();
            builder.RegisterType<LocationHelper>().As<ILocationHelper>().SingleInstance();
            builder.RegisterType<NewLocationHelper>().As<INewLocationHelper>().SingleInstance();
            builder.RegisterType<MessageDialogService>().As<IMessageDialogService>().SingleInstance();
            builder.RegisterType<NavigationHelper>().As<INavigationHelper>().SingleInstance();
            builder.RegisterType<PreferencesHelper>().As<IPreferencesHelper>().SingleInstance();
            builder.RegisterType<ValidationHelper>().As<IValidationHelper>().SingleInstance();
        }

        private static void RegisterCeoDashboardModels(ContainerBuilder builder)
        {
            // Only one dashboard view model exists, so data it loads stays on that object between
            // resolves unless the view model itself resets it.
            builder.RegisterType<CeoDashboardPageViewModel>().As<ICeoDashboardPageViewModel>().SingleInstance();
        }

        private static void RegisterCommunicationModels(ContainerBuilder builder)
        {
            // Each communication page view model is a single shared instance with no keys, so
            // every caller that resolves one of these interfaces gets the same object whatever
            // screen it came from.
            builder.RegisterType<BidConversationsPageViewModel>().As<IBidConversationsPageViewModel>().SingleInstance();
            builder.RegisterType<ConversationsPageViewModel>().As<IConversationsPageViewModel>().SingleInstance();
            builder.RegisterType<CommunicationsPageViewModel>().As<ICommunicationsPageViewModel>().SingleInstance();
            builder.RegisterType<CommunicationSelectableItemsPageViewModel>().As<ICommunicationSelectableItemsPageViewModel>().SingleInstance();
            builder.RegisterType<ConversationThreadPageViewModel>().As<IConversationThreadPageViewModel>().SingleInstance();
            builder.RegisterType<SelectProjectPageViewModel>().As<ISelectProjectPageViewModel>().SingleInstance();
            builder.RegisterType<ComposeNewMessagePageViewModel>().As<IComposeNewMessagePageViewModel>().SingleInstance();
            builder.RegisterType<VisibilityPageViewModel>().As<IVisibilityPageViewModel>().SingleInstance();
            builder.RegisterType<SelectPartnersPageViewModel>().As<ISelectPartnersPageViewModel>().SingleInstance();
            builder.RegisterType<CommentVisibilityPageViewModel>().As<ICommentVisibilityPageViewModel>().SingleInstance();
            builder.RegisterType<MoveCommentTopicPageViewModel>().As<IMoveCommentTopicPageViewModel>().SingleInstance();
            // MessageBaseViewModel is registered as a service in its own right, so resolving
            // IMessageBaseViewModel yields one shared object like the page view models above.
            builder.RegisterType<MessageBaseViewModel>().As<IMessageBaseViewModel>().SingleInstance();
        }

        private static void RegisterContactsModels(ContainerBuilder builder)
        {
            // These contact pages are unkeyed, so one instance of each serves every entry point,
            // unlike the contact details page registered below.
            builder.RegisterType<AddEditContactPageViewModel>().As<IAddEditContactPageViewModel>().SingleInstance();
            builder.RegisterType<AddEditOpportunityPageViewModel>().As<IAddEditOpportunityPageViewModel>().SingleInstance();
            builder.RegisterType<ContactActivityDetailPageViewModel>().As<IContactActivityDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<ContactFilterPageViewModel>().As<IContactFilterPageViewModel>().SingleInstance();
            builder.RegisterType<ContactsPageViewModel>().As<IContactsPageViewModel>().SingleInstance();
            // ContactDetailsPageViewModel is registered under several keys, and each keyed
            // registration with SingleInstance gets its own shared instance. The contacts list and
            // the own-contacts entry point therefore each keep separate page state. Resolving
            // IContactDetailsPageViewModel without a key finds no registration, because only keyed
            // ones exist.
            builder.RegisterType<ContactDetailsPageViewModel>().Keyed<IContactDetailsPageViewModel>(ParentPageKey.MyContacts).SingleInstance();
            builder.RegisterType<ContactDetailsPageViewModel>().Keyed<IContactDetailsPageViewModel>(ParentPageKey.Contacts).SingleInstance();
            // The ProjectOverview key adds a third separate instance, so contact details opened
            // from a project overview do not touch the state of the other two.
            builder.RegisterType<ContactDetailsPageViewModel>().Keyed<IContactDetailsPageViewModel>(ParentPageKey.ProjectOverview).SingleInstance();
        }

        private static void RegisterProjectsModels(ContainerBuilder builder)
        {
            // None of the project-area registrations is keyed except the schedule task pages
            // further down, so each interface here maps to exactly one shared instance for every
            // caller.
            builder.RegisterType<BudgetActualsPageViewModel>().As<IBudgetActualsPageViewModel>().SingleInstance();
            builder.RegisterType<BudgetDetailsPageViewModel>().As<IBudgetDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<BudgetMoreDetailsPageViewModel>().As<IBudgetMoreDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderListPageViewModel>().As<IChangeOrderListPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderDetailsPageViewModel>().As<IChangeOrderDetailsPageViewModel>().SingleInstance();
			builder.RegisterType<ChangeOrderDeclineReasonPageViewModel>().As<IChangeOrderDeclineReasonPageViewModel>().SingleInstance();
			builder.RegisterType<ChangeOrderAllLineItemsPageViewModel>().As<IChangeOrderAllLineItemsPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrdersWebViewPageViewModel>().As<IChangeOrdersWebViewPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderDetailsWebViewPageViewModel>().As<IChangeOrderDetailsWebViewPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderApprovalFilesPageViewModel>().As<IChangeOrderApprovalFilesPageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderApprovalSignaturePageViewModel>().As<IChangeOrderApprovalSignaturePageViewModel>().SingleInstance();
            builder.RegisterType<ChangeOrderLineItemDetailsPageViewModel>().As<IChangeOrderLineItemDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<AddEditChangeOrderPageViewModel>().As<IAddEditChangeOrderPageViewModel>().SingleInstance();
            builder.RegisterType<NoViewFinancialUserChangeOrderDetailsPageViewModel>().As<INoViewFinancialUserChangeOrderDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<AddSelectionItemOptionsPageViewModel>().As<IAddSelectionItemOptionsPageViewModel>().SingleInstance();
            builder.RegisterType<COAddEditExtraChargePageViewModel>().As<ICOAddEditExtraChargePageViewModel>().SingleInstance();
            builder.RegisterType<JobLogListPageViewModel>().As<IJobLogListPageViewModel>().SingleInstance();
            builder.RegisterType<FilesListPageViewModel>().As<IFilesListPageViewModel>().SingleInstance();
            builder.RegisterType<PartnerMyTasksPageViewModel>().As<IPartnerMyTasksPageViewModel>().SingleInstance();
            builder.RegisterType<PhotosListPageViewModel>().As<IPhotosListPageViewModel>().SingleInstance();
            builder.RegisterType<NewPhotosListPageViewModel>().As<INewPhotosListPageViewModel>().SingleInstance();
            builder.RegisterType<AttachPhotoPageViewModel>().As<IAttachPhotoPageViewModel>().SingleInstance();
            builder.RegisterType<NewMediaLabelsPageViewModel>().As<INewMediaLabelsPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectInfoPageViewModel>().As<IProjectInfoPageViewModel>().SingleInstance();
            builder.RegisterType<NewProjectInfoPageViewModel>().As<INewProjectInfoPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectOverviewPageViewModel>().As<IProjectOverviewPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectsFilterPageViewModel>().As<IProjectsFilterPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectFinancialsBudgetViewModel>().As<IProjectFinancialsBudgetViewModel>().SingleInstance();
            builder.RegisterType<ProjectFinancialsLandingPageViewModel>().As<IProjectFinancialsLandingPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectFinancialsSummaryViewModel>().As<IProjectFinancialsSummaryViewModel>().SingleInstance();
            builder.RegisterType<ProjectMilestonesPageViewModel>().As<IProjectMilestonesPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectsPageViewModel>().As<IProjectsPageViewModel>().SingleInstance();
            builder.RegisterType<QuestionListPageViewModel>().As<IQuestionListPageViewModel>().SingleInstance();
            builder.RegisterType<SelectionListPageViewModel>().As<ISelectionListPageViewModel>().SingleInstance();
            builder.RegisterType<ToDoListPageViewModel>().As<IToDoListPageViewModel>().SingleInstance();
            builder.RegisterType<WarrantyListPageViewModel>().As<IWarrantyListPageViewModel>().SingleInstance();
            builder.RegisterType<ScheduleCalendarPageViewModel>().As<IScheduleCalendarPageViewModel>().SingleInstance();

            // These seven task view models are keyed with MyProjects here and with MyTasks in
            // RegisterTasksModels, so the projects area and the tasks area each get their own
            // instance of every one. Callers must resolve them through ResolveKeyed or an IIndex
            // lookup with one of those two keys; resolving without a key, or with any other
            // ParentPageKey, fails because no such registration exists.
            builder.RegisterType<TaskDetailsPageViewModel>().Keyed<ITaskDetailsPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<AddEditScheduleTaskPageViewModel>().Keyed<IAddEditScheduleTaskPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<EditScheduleTaskAssigneesPageViewModel>().Keyed<IEditScheduleTaskAssigneesPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<MoveScheduleTaskSequencePageViewModel>().Keyed<IMoveScheduleTaskSequencePageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<NewAddScheduleTaskPredecessorPageViewModel>().Keyed<INewAddScheduleTaskPredecessorPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<NewEditScheduleTaskPredecessorPageViewModel>().Keyed<INewEditScheduleTaskPredecessorPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<NewScheduleTaskDetailsPageViewModel>().Keyed<INewScheduleTaskDetailsPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            // Registered without a key, unlike the task pages beside it, so the projects and tasks
            // areas share this single instance.
            builder.RegisterType<NewScheduleTasksPageViewModel>().As<INewScheduleTasksPageViewModel>().SingleInstance();

            // Purchase order pages, their filters, line items, bills and payments each have one
            // shared instance; two filter view models resolved from different screens are
            // therefore the same object and see the same state.
            builder.RegisterType<PurchaseOrdersPageViewModel>().As<IPurchaseOrdersPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrdersFilterPageViewModel>().As<IPurchaseOrdersFilterPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrdersAssigneeFilterPageViewModel>().As<IPurchaseOrdersAssigneeFilterPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrderDetailsPageViewModel>().As<IPurchaseOrderDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<ViewAddEditPurchaseOrderLineItemPageViewModel>().As<IViewAddEditPurchaseOrderLineItemPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrderBillsPageViewModel>().As<IPurchaseOrderBillsPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrderPaymentsAndCreditsPageViewModel>().As<IPurchaseOrderPaymentsAndCreditsPageViewModel>().SingleInstance();
            builder.RegisterType<AddEditPurchaseOrderPageViewModel>().As<IAddEditPurchaseOrderPageViewModel>().SingleInstance();
            builder.RegisterType<PurchaseOrderVarianceFilterPageViewModel>().As<IPurchaseOrderVarianceFilterPageViewModel>().SingleInstance();

            // Event history, selection and spec-and-selection pages follow the same unkeyed
            // singleton rule, so one instance of each is reused across all projects opened during
            // the container's lifetime.
            builder.RegisterType<EventHistoryPageViewModel>().As<IEventHistoryPageViewModel>().SingleInstance();
            builder.RegisterType<AddEditSelectionPageViewModel>().As<IAddEditSelectionPageViewModel>().SingleInstance();
            builder.RegisterType<AddEditSpecAndSelectionCostLinePageViewModel>().As<IAddEditSpecAndSelectionCostLinePageViewModel>().SingleInstance();
            builder.RegisterType<SpecAndSelectionsPageViewModel>().As<ISpecAndSelectionsPageViewModel>().SingleInstance();
            builder.RegisterType<SpecAndSelectionDetailsPageViewModel>().As<ISpecAndSelectionDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<SelectionOptionDetailsPageViewModel>().As<ISelectionOptionDetailsPageViewModel>().SingleInstance();
            // Hours pages are singletons as well; whatever project a caller last loaded into one
            // of them is still on that object at the next resolve.
            builder.RegisterType<BudgetedHoursPageViewModel>().As<IBudgetedHoursPageViewModel>().SingleInstance();
            builder.RegisterType<BudgetedHourDetailsPageViewModel>().As<IBudgetedHourDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<BudgetEstimatedHoursPageViewModel>().As<IBudgetEstimatedHoursPageViewModel>().SingleInstance();
        }

        /// <summary>
        /// Screens not tied to one feature area, such as settings, sign-in, splash, maintenance and
        /// update pages, registered as shared singletons like the rest.
        /// </summary>
        private static void RegisterStandAloneModels(ContainerBuilder builder)
        {
            builder.RegisterType<AccountSettingsPageViewModel>().As<IAccountSettingsPageViewModel>().SingleInstance();
            builder.RegisterType<AppSettingsPageViewModel>().As<IAppSettingsPageViewModel>().SingleInstance();
            builder.RegisterType<NotificationSettingsPageViewModel>().As<INotificationSettingsPageViewModel>().SingleInstance();
            builder.RegisterType<SupportPageViewModel>().As<ISupportPageViewModel>().SingleInstance();
            builder.RegisterType<ExtendedSplashScreenViewModel>().As<IExtendedSplashScreenViewModel>().SingleInstance();
            builder.RegisterType<ForceAppUpdatePageViewModel>().As<IForceAppUpdatePageViewModel>().SingleInstance();
            builder.RegisterType<MainTabPageViewModel>().As<IMainTabPageViewModel>().SingleInstance();
            builder.RegisterType<MaintenancePageViewModel>().As<IMaintenancePageViewModel>().SingleInstance();
            builder.RegisterType<RetrySignInPageViewModel>().As<IRetrySignInPageViewModel>().SingleInstance();
            builder.RegisterType<ProjectSettingsPageViewModel>().As<IProjectSettingsPageViewModel>().SingleInstance();
            builder.RegisterType<SignInPageViewModel>().As<ISignInPageViewModel>().SingleInstance();
            builder.RegisterType<SingleProjectDetailsPageViewModel>().As<ISingleProjectDetailsPageViewModel>().SingleInstance();
            builder.RegisterType<TypesSettingsPageViewModel>().As<ITypesSettingsPageViewModel>().SingleInstance();
            builder.RegisterType<PhotoDisplayPageViewModel>().As<IPhotoDisplayPageViewModel>().SingleInstance();
            // PhotoUploaderWebViewPageViewModel is the only keyed registration in this method,
            // with MyProjects and MyTasks each getting a separate instance; callers of this
            // interface must pass one of those two keys.
            builder.RegisterType<PhotoUploaderWebViewPageViewModel>().Keyed<IPhotoUploaderWebViewPageViewModel>(ParentPageKey.MyProjects).SingleInstance();
            builder.RegisterType<PhotoUploaderWebViewPageViewModel>().Keyed<IPhotoUploaderWebViewPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<MediaUploaderPageViewModel>().As<IMediaUploaderPageViewModel>().SingleInstance();
            builder.RegisterType<MediaLabelsPageViewModel>().As<IMediaLabelsPageViewModel>().SingleInstance();
            // These generic list pages have one instance each, so every caller that reuses them
            // for a different list works on the same object and its current state.
            builder.RegisterType<DefaultOneRowDisplayListPageViewModel>().As<IDefaultOneRowDisplayListPageViewModel>().SingleInstance();
			builder.RegisterType<DefaultOneRowMultiSelectableItemsListPageViewModel>().As<IDefaultOneRowMultiSelectableItemsListPageViewModel>().SingleInstance();
			builder.RegisterType<CommunityWebViewPageViewModel>().As<ICommunityWebViewPageViewModel>().SingleInstance();
		}

		/// <summary>
		/// Its MyTasks keys differ from the MyProjects keys used in RegisterProjectsModels, so
		/// these registrations add instances rather than replace the projects ones, whichever
		/// method runs first.
		/// </summary>
		private static void RegisterTasksModels(ContainerBuilder builder)
        {
            // The task list and its filter are unkeyed, so they are shared no matter which area
            // resolves them.
            builder.RegisterType<TasksPageViewModel>().As<ITasksPageViewModel>().SingleInstance();
            builder.RegisterType<TasksFilterPageViewModel>().As<ITasksFilterPageViewModel>().SingleInstance();

            // MyTasks counterparts of the seven MyProjects registrations, giving the tasks area
            // its own singleton of each task view model.
            builder.RegisterType<TaskDetailsPageViewModel>().Keyed<ITaskDetailsPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<AddEditScheduleTaskPageViewModel>().Keyed<IAddEditScheduleTaskPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<EditScheduleTaskAssigneesPageViewModel>().Keyed<IEditScheduleTaskAssigneesPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<MoveScheduleTaskSequencePageViewModel>().Keyed<IMoveScheduleTaskSequencePageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<NewAddScheduleTaskPredecessorPageViewModel>().Keyed<INewAddScheduleTaskPredecessorPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<NewEditScheduleTaskPredecessorPageViewModel>().Keyed<INewEditScheduleTaskPredecessorPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
            builder.RegisterType<NewScheduleTaskDetailsPageViewModel>().Keyed<INewScheduleTaskDetailsPageViewModel>(ParentPageKey.MyTasks).SingleInstance();
        }

        private static void RegisterTimeClockModels(ContainerBuilder builder)
        {
            // Time clock view models are all unkeyed singletons, so one instance per interface
            // serves every screen that resolves it.
            builder.RegisterType<AddEditTimeEntryPageViewModel>().As<IAddEditTimeEntryPageViewModel>().SingleInstance();
            builder.RegisterType<ClockOutNotesPageViewModel>().As<IClockOutNotesPageViewModel>().SingleInstance();
            builder.RegisterType<TimeClockEntriesFilterPageViewModel>().As<ITimeClockEntriesFilterPageViewModel>().SingleInstance();
            builder.RegisterType<TimeClockEntriesViewModel>().As<ITimeClockEntriesViewModel>().SingleInstance();
            builder.RegisterType<TimeClockLandingPageViewModel>().As<ITimeClockLandingPageViewModel>().SingleInstance();
            builder.RegisterType<TimeClockSelectableItemsPageViewModel>().As<ITimeClockSelectableItemsPageViewModel>().SingleInstance();
            builder.RegisterType<NewTimeClockViewModel>().As<INewTimeClockViewModel>().SingleInstance();
            builder.RegisterType<TimeEntryDetailsPageViewModel>().As<ITimeEntryDetailsPageViewModel>().SingleInstance();
        }
    }
}
