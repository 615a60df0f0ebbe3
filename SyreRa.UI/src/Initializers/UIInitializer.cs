/*
 * Registers the app's pages and views with a navigation helper taken from the Autofac container,
 * linking each screen type to the model type behind it. RegisterElements resolves the helper once
 * and passes it through three groups in turn: shared read-only pages, feature pages split by app
 * area, and views. Most calls name three types: a view model interface, the page or view class,
 * and the concrete view model. The read-only calls name only a concrete model type and a page. The
 * static methods keep no state, and the helper is the only thing passed between them.
 */
using SyreRa.UI.Entities.DisplayModels.Communications;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.Initializers;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.JobLogs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.Interfaces.Shared;

using SyreRa.UI.Entities.PageModels;
using SyreRa.UI.Entities.PageModels.Auth;
using SyreRa.UI.Entities.PageModels.DeadEnds;
using SyreRa.UI.Entities.PageModels.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.PageModels.MainTabs.Contacts;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Files;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Hours;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.JobLogs;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.PageModels.MainTabs.Tasks;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Entities.PageModels.Settings;
using SyreRa.UI.Entities.PageModels.Shared;
using SyreRa.UI.Entities.ViewModels;
using SyreRa.UI.Pages;

using SyreRa.UI.Pages.Auth;
using SyreRa.UI.Pages.DeadEnds;
using SyreRa.UI.Pages.MainTabs;
using SyreRa.UI.Pages.MainTabs.CeoDashboard;
using SyreRa.UI.Pages.MainTabs.Communications;
using SyreRa.UI.Pages.MainTabs.Communications.MoveComment;
using SyreRa.UI.Pages.MainTabs.Communications.NewMessage;
using SyreRa.UI.Pages.MainTabs.Communications.Visibility;
using SyreRa.UI.Pages.MainTabs.Contacts;
using SyreRa.UI.Pages.MainTabs.Projects;
using SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Files;
using SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages;
using SyreRa.UI.Pages.MainTabs.Projects.Financials.Views;
using SyreRa.UI.Pages.MainTabs.Projects.Hours;
using SyreRa.UI.Pages.MainTabs.Projects.JobLogs;
using SyreRa.UI.Pages.MainTabs.Projects.Photos;
using SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages.MainTabs.Projects.Questions;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule;
using SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.MainTabs.Projects.Selections;
using SyreRa.UI.Pages.MainTabs.Projects.Shared;
using SyreRa.UI.Pages.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Pages.MainTabs.Tasks;
using SyreRa.UI.Pages.MainTabs.TimeClock;
using SyreRa.UI.Pages.MainTabs.TimeClock.Views;
using SyreRa.UI.Pages.Settings;
using SyreRa.UI.Pages.Shared;

using Autofac;

namespace SyreRa.UI.Initializers
{
    /// <summary>
    /// Takes part in ImplementationsInitializer through the RegisterElements override. The class
    /// has no fields, so all of its work happens inside that one call.
    /// </summary>
    public class UIInitializer : ImplementationsInitializer
    {
        /// <summary>
        /// Expects a container that is already built and can resolve INavigationHelper, whose own
        /// registration is made elsewhere. If the container has no such service, Autofac's Resolve
        /// throws ComponentNotRegisteredException before any page is registered.
        /// </summary>
        public override void RegisterElements(IContainer container)
        {
            // Resolved once and passed as the same reference to every registration method below,
            // so all pages and views are registered on this one helper object.
            var navHelper = container.Resolve<INavigationHelper>();

            // Shared read-only pages come first, then the feature pages, then the views. None of
            // these methods returns anything or reads another's result, so no data flows between
            // the groups; any dependence on this order would come from the helper itself.
            RegisterSharedPages(navHelper);

            // Fans out to one method per app area, in the fixed sequence set inside RegisterPages.
            RegisterPages(navHelper);

            // Views are registered last, through the same three-type Register call the pages use.
            RegisterViews(navHelper);
        }

        #region RegisterPages

        /// <summary>
        /// Read-only registrations take two type arguments, a concrete model type and the page,
        /// with no view model interface. This differs from Register, which names an interface, a
        /// page and an implementation.
        /// </summary>
        static void RegisterSharedPages(INavigationHelper navHelper)
        {
            // Pairs the generic filter page with a display model type from the Defaults namespace
            // instead of a view model interface.
            navHelper.RegisterReadOnlyPage<DefaultFilterPageDisplayModel, DefaultFilterPage>();

            // Although its model type is named a view model, it goes through the read-only form.
            // Only the concrete CalendarPageViewModel is named, and no interface is mapped to it.
            navHelper.RegisterReadOnlyPage<CalendarPageViewModel,CalendarPage>();
        }

        /// <summary>
        /// Registers the Communications tab: the main page, conversation lists, a single thread,
        /// item selection inside a comment, and the new-message, visibility and move-comment flows.
        /// Every call here uses the three-type form.
        /// </summary>
        static void RegisterCommunicationPages(INavigationHelper navHelper)
        {
            //Communication Main Page
            navHelper.Register<ICommunicationsPageViewModel, CommunicationsPage, CommunicationsPageViewModel>();

            //Straightforward Converstaions
            navHelper.Register<IConversationsPageViewModel, ConversationsPage, ConversationsPageViewModel>();

            //Select Item In Comment
            navHelper.Register<ICommunicationSelectableItemsPageViewModel, CommunicationSelectableItemsPage, CommunicationSelectableItemsPageViewModel>();

            //Bid Conversations
            navHelper.Register<IBidConversationsPageViewModel, BidConversationsPage, BidConversationsPageViewModel>();

            //Single Conversation Thread
            navHelper.Register<IConversationThreadPageViewModel, ConversationThreadPage, ConversationThreadPageViewModel>();

            #region Communication Messages

            // The messages region holds two registrations, a project picker followed by the
            // compose page, each under its own interface.
            navHelper.Register<ISelectProjectPageViewModel, SelectProjectPage, SelectProjectPageViewModel>();

            navHelper.Register<IComposeNewMessagePageViewModel, ComposeNewMessagePage, ComposeNewMessagePageViewModel>();

            #endregion


            #region Communication Visibility

            // The visibility region holds three separate registrations: overall visibility,
            // partner selection and a single comment's visibility. Each has its own interface and
            // view model.
            navHelper.Register<IVisibilityPageViewModel, VisibilityPage, VisibilityPageViewModel>();

            navHelper.Register<ISelectPartnersPageViewModel, SelectPartnersPage, SelectPartnersPageViewModel>();

            navHelper.Register<ICommentVisibilityPageViewModel, CommentVisibilityPage, CommentVisibilityPageViewModel>();
            #endregion

            // Registered outside both regions above, as the last registration in the
            // communications group.
            navHelper.Register<IMoveCommentTopicPageViewModel, MoveCommentTopicPage, MoveCommentTopicPageViewModel>();

        }

        /// <summary>
        /// Registers the Contacts area, all in the three-type form. The activity detail entry pairs
        /// an interface ending in DetailsPageViewModel with a page and view model ending in
        /// DetailPage and DetailPageViewModel. The generic argument positions, not the names,
        /// decide which types go together.
        /// </summary>
        static void RegisterContactsPages(INavigationHelper navHelper)
        {
            //Add and Edit Contact
            navHelper.Register<IAddEditContactPageViewModel, AddEditContactPage, AddEditContactPageViewModel>();

            //Add and Edit an Opportunity
            navHelper.Register<IAddEditOpportunityPageViewModel, AddEditOpportunityPage, AddEditOpportunityPageViewModel>();

            //Contact's Activity Detail
            navHelper.Register<IContactActivityDetailsPageViewModel, ContactActivityDetailPage, ContactActivityDetailPageViewModel>();

            //Contact Details
            navHelper.Register<IContactDetailsPageViewModel, ContactDetailsPage, ContactDetailsPageViewModel>();

            //Filter Contacts
            navHelper.Register<IContactFilterPageViewModel, ContactFilterPage, ContactFilterPageViewModel>();

            //Contact List
            navHelper.Register<IContactsPageViewModel, ContactsPage, ContactsPageViewModel>();
        }

        /// <summary>
        /// Calls the area methods in this order: CEO dashboard, communications, contacts, projects,
        /// settings, stand-alone, time clock, then tasks. Each receives the same helper and
        /// registers its own set; no area method calls another.
        /// </summary>
        static void RegisterPages(INavigationHelper navHelper)
        {
            RegisterCeoDashboardPages(navHelper);

            RegisterCommunicationPages(navHelper);

            RegisterContactsPages(navHelper);

            RegisterProjectsPages(navHelper);

            RegisterSettingsPages(navHelper);

            RegisterStandAlonePages(navHelper);

            RegisterTimeClockPages(navHelper);

            RegisterTasksPages(navHelper);
        }

        /// <summary>
        /// The dashboard area has a single registration.
        /// </summary>
        static void RegisterCeoDashboardPages(INavigationHelper navHelper)
        {
            navHelper.Register<ICeoDashboardPageViewModel, CeoDashboardPage, CeoDashboardPageViewModel>();
        }

        /// <summary>
        /// The largest group, split into regions by feature: financials, change orders, files, job
        /// logs, punch list, media, project info, questions, selections, to-dos and warranty,
        /// schedule, purchase orders, event history, a second selections region and hours. Every
        /// call except the budget actual detail page uses the three-type form; that one uses the
        /// read-only form with BudgetActualDisplayModel.
        /// </summary>
        static void RegisterProjectsPages(INavigationHelper navHelper)
        {
            #region Financials

            //Financial Details
            navHelper.Register<IBudgetDetailsPageViewModel, BudgetDetailsPage, BudgetDetailsPageViewModel>();

            //Budget Actuals List
            navHelper.Register<IBudgetActualsPageViewModel, BudgetActualsPage, BudgetActualsPageViewModel>();

            //Budget Actual
            navHelper.RegisterReadOnlyPage<BudgetActualDisplayModel, BudgetActualDetailPage>();

            //Estimate Details
            navHelper.Register<IBudgetMoreDetailsPageViewModel, BudgetMoreDetailsPage, BudgetMoreDetailsPageViewModel>();
            #endregion

            #region Change Orders

            // A details page separate from the ChangeOrderDetails registration below. It has its
            // own interface and view model, so the two detail screens never share a view model
            // type.
            navHelper.Register<INoViewFinancialUserChangeOrderDetailsPageViewModel, NoViewFinancialUserChangeOrderDetailsPage, NoViewFinancialUserChangeOrderDetailsPageViewModel>();

            //Change Orders List
            navHelper.Register<IChangeOrderListPageViewModel, ChangeOrderListPage, ChangeOrderListPageViewModel>();

            //Single Change Order Details
            navHelper.Register<IChangeOrderDetailsPageViewModel, ChangeOrderDetailsPage, ChangeOrderDetailsPageViewModel>();

            //Decline Reasons when declining Change orders
            navHelper.Register<IChangeOrderDeclineReasonPageViewModel, ChangeOrderDeclineReasonPage, ChangeOrderDeclineReasonPageViewModel>();

            //ALL Possible Line Items
            navHelper.Register<IChangeOrderAllLineItemsPageViewModel, ChangeOrderAllLineItemsPage, ChangeOrderAllLineItemsPageViewModel>();

            //Send Change Order Approval Request and Get Signature
            navHelper.Register<IChangeOrdersWebViewPageViewModel, ChangeOrdersWebViewPage, ChangeOrdersWebViewPageViewModel>();

            //Accept or Decline Change Order via Webview (for Clients)
            navHelper.Register<IChangeOrderDetailsWebViewPageViewModel, ChangeOrderDetailsWebViewPage, ChangeOrderDetailsWebViewPageViewModel>();

            // will land here after adding the file
            navHelper.Register<IChangeOrderApprovalFilesPageViewModel, ChangeOrderApprovalFilesPage, ChangeOrderApprovalFilesPageViewModel>();

            //This page will show the files taht have been uploaded/inserted to sign for approval
            navHelper.Register<IChangeOrderApprovalSignaturePageViewModel, ChangeOrderApprovalSignaturePage, ChangeOrderApprovalSignaturePageViewModel>();

            //Single Change Order Line Item
            navHelper.Register<IChangeOrderLineItemDetailsPageViewModel, ChangeOrderLineItemDetailsPage, ChangeOrderLineItemDetailsPageViewModel>();

            // One interface and one view model cover both adding and editing a change order. The
            // form is registered among the other change order screens rather than in a separate
            // region.
            navHelper.Register<IAddEditChangeOrderPageViewModel, AddEditChangeOrderPage, AddEditChangeOrderPageViewModel>();

            //Select Selection Option For Selection Change Order Item
            navHelper.Register<IAddSelectionItemOptionsPageViewModel, AddSelectionItemOptionsPage, AddSelectionItemOptionsPageViewModel>();

            // Extra charge form for change orders. The CO prefix appears in all three of its type
            // names as written, and the call closes the change orders region.
            navHelper.Register<ICOAddEditExtraChargePageViewModel, COAddEditExtraChargePage, COAddEditExtraChargePageViewModel>();
            #endregion

            #region Files

            //List of Project Files
            navHelper.Register<IFilesListPageViewModel, FilesListPage, FilesListPageViewModel>();
            #endregion

            #region Job Logs

            //List of JobLogs
            navHelper.Register<IJobLogListPageViewModel, JobLogListPage, JobLogListPageViewModel>();
            #endregion

            #region Punch List

            //List of Partner's Tasks
            navHelper.Register<IPartnerMyTasksPageViewModel, PartnerMyTasksPage, PartnerMyTasksPageViewModel>();
            #endregion

            #region Media

            //List of media for selected project
            navHelper.Register<IPhotosListPageViewModel, PhotosListPage, PhotosListPageViewModel>();

            // A second photo list registered beside PhotosListPage. The two stay distinct because
            // each has its own interface and view model.
            navHelper.Register<INewPhotosListPageViewModel, NewPhotosListPage, NewPhotosListPageViewModel>();

            //Attach photo to comment in PunchList
            navHelper.Register<IAttachPhotoPageViewModel, AttachPhotoWebViewPage, AttachPhotoPageViewModel>();

            // Media label page for the project media region. A separate MediaLabelsPage, with a
            // different interface, is registered among the stand-alone pages.
            navHelper.Register<INewMediaLabelsPageViewModel, NewMediaLabelsPage, NewMediaLabelsPageViewModel>();
            #endregion

            #region Project Info

            //Financial Details Landing Page
            navHelper.Register<IProjectFinancialsLandingPageViewModel, ProjectFinancialsLandingPage, ProjectFinancialsLandingPageViewModel>();

            //Single Project Info Page/Webview
            navHelper.Register<IProjectInfoPageViewModel, ProjectInfoPage, ProjectInfoPageViewModel>();

            // Registered next to ProjectInfoPage under a distinct interface, so both project info
            // pages are present in the helper at the same time.
            navHelper.Register<INewProjectInfoPageViewModel, NewProjectInfoPage,NewProjectInfoPageViewModel>();

            //Milestone List
            navHelper.Register<IProjectMilestonesPageViewModel, ProjectMilestonesPage, ProjectMilestonesPageViewModel>();

            // Project overview, filter and list pages finish the project info region, each with
            // its own interface and view model.
            navHelper.Register<IProjectOverviewPageViewModel, ProjectOverviewPage,ProjectOverviewPageViewModel>();

            navHelper.Register<IProjectsFilterPageViewModel, ProjectsFilterPage, ProjectsFilterPageViewModel>();

            navHelper.Register<IProjectsPageViewModel, ProjectsPage, ProjectsPageViewModel>();
            #endregion

            #region Questions

            //Question List
            navHelper.Register<IQuestionListPageViewModel, QuestionListPage,QuestionListPageViewModel>();

            #endregion

            #region Selections

            //Oversaw project Selection List
            navHelper.Register<ISelectionListPageViewModel, SelectionListPage, SelectionListPageViewModel>();

            //Oversaw Project Details
            navHelper.Register<ISingleProjectDetailsPageViewModel,SingleProjectDetailsPage, SingleProjectDetailsPageViewModel>();

            #endregion

            #region To Dos And Warranty

            //ToDo List
            navHelper.Register<IToDoListPageViewModel, ToDoListPage, ToDoListPageViewModel>();

            //Warranty List
            navHelper.Register<IWarrantyListPageViewModel, WarrantyListPage, WarrantyListPageViewModel>();

            #endregion

            #region Schedule

            //Add, and Edit Edit ScheduleTasks
            navHelper.Register<IAddEditScheduleTaskPageViewModel, AddEditScheduleTaskPage, AddEditScheduleTaskPageViewModel>();

            // Assignee editing for schedule tasks, kept separate from the add/edit task form
            // registered just before it.
            navHelper.Register<IEditScheduleTaskAssigneesPageViewModel, EditScheduleTaskAssigneesPage, EditScheduleTaskAssigneesPageViewModel>();

            //Register PhotoUploader Webpage
            navHelper.Register<IPhotoUploaderWebViewPageViewModel, PhotoUploaderPage, PhotoUploaderWebViewPageViewModel>();

            //Project Schedule's Calendar
            navHelper.Register<IScheduleCalendarPageViewModel, ScheduleCalendarPage, ScheduleCalendarPageViewModel>();

            //Sequence Tasks by moving them Up and Down
            navHelper.Register<IMoveScheduleTaskSequencePageViewModel, MoveScheduleTaskSequencePage, MoveScheduleTaskSequencePageViewModel>();

            //Add a Predecessor from a selected ScheduleTask
            navHelper.Register<INewAddScheduleTaskPredecessorPageViewModel, NewAddScheduleTaskPredecessorPage, NewAddScheduleTaskPredecessorPageViewModel>();

            //Remove Predecessors from ScheduleTasks
            navHelper.Register<INewEditScheduleTaskPredecessorPageViewModel, NewEditScheduleTaskPredecessorPage, NewEditScheduleTaskPredecessorPageViewModel>();

            //All of one ScheduleTask's Details
            navHelper.Register<INewScheduleTaskDetailsPageViewModel, NewScheduleTaskDetailsPage, NewScheduleTaskDetailsPageViewModel>();

            //List of ScheduleTasks that are grouped by their Venue Vendors
            navHelper.Register<INewScheduleTasksPageViewModel, NewScheduleTasksPage, NewScheduleTasksPageViewModel>();
            #endregion

            #region Purchase Orders

            //Purchase Order List
            navHelper.Register<IPurchaseOrdersPageViewModel, PurchaseOrdersPage, PurchaseOrdersPageViewModel>();

            //Purchase Order Filter List
            navHelper.Register<IPurchaseOrdersFilterPageViewModel, PurchaseOrdersFilterPage, PurchaseOrdersFilterPageViewModel>();

            //Purchase Order Assignee Filter List
            navHelper.Register<IPurchaseOrdersAssigneeFilterPageViewModel, PurchaseOrdersAssigneeFilterPage, PurchaseOrdersAssigneeFilterPageViewModel>();

            //Purchase Order Details
            navHelper.Register<IPurchaseOrderDetailsPageViewModel, PurchaseOrderDetailsPage, PurchaseOrderDetailsPageViewModel>();

            //Purchase Order View, Add, or Edit Internal Line Item
            navHelper.Register<IViewAddEditPurchaseOrderLineItemPageViewModel, ViewAddEditPurchaseOrderLineItemPage, ViewAddEditPurchaseOrderLineItemPageViewModel>();

            //Purchase Order View Internal Line Item Bill Details
            navHelper.Register<IPurchaseOrderBillsPageViewModel, PurchaseOrderBillsPage, PurchaseOrderBillsPageViewModel>();

            //Purchase Order View Internal Line Item Payments and Credits Details
            navHelper.Register<IPurchaseOrderPaymentsAndCreditsPageViewModel, PurchaseOrderPaymentsAndCreditsPage, PurchaseOrderPaymentsAndCreditsPageViewModel>();

            //Purchase Order Contractor Add or Edit Line Item Details
            navHelper.Register<IAddEditPurchaseOrderPageViewModel, AddEditPurchaseOrdersPage, AddEditPurchaseOrderPageViewModel>();

            //Purchase Order Variance Filter
            navHelper.Register<IPurchaseOrderVarianceFilterPageViewModel, PurchaseOrderVarianceFilterPage, PurchaseOrderVarianceFilterPageViewModel>();
            #endregion

            #region Event History
            //Project's Event's List
            navHelper.Register<IEventHistoryPageViewModel, EventHistoryPage, EventHistoryPageViewModel>();
            #endregion

            #region Selections
            //Add or Edit Installed Selections/Line Items
            navHelper.Register<IAddEditSelectionPageViewModel, AddEditSelectionPage, AddEditSelectionPageViewModel>();

            //Add or Edit Spec and Selection Cost Line Item
            navHelper.Register<IAddEditSpecAndSelectionCostLinePageViewModel, AddEditSpecAndSelectionCostLinePage, AddEditSpecAndSelectionCostLinePageViewModel>();

            //Store Schedule List
            navHelper.Register<ISpecAndSelectionsPageViewModel, SpecAndSelectionsPage, SpecAndSelectionsPageViewModel>();

            //View Installed Selections and Line Items Details
            navHelper.Register<ISpecAndSelectionDetailsPageViewModel, SpecAndSelectionDetailsPage, SpecAndSelectionDetailsPageViewModel>();

            //View Selection Details of Selections Possible to add
            navHelper.Register<ISelectionOptionDetailsPageViewModel, SelectionOptionDetailsPage,SelectionOptionDetailsPageViewModel>();
            #endregion

            #region Hours
            //List of Logged hours and Estimates
            navHelper.Register<IBudgetedHoursPageViewModel, BudgetedHoursPage, BudgetedHoursPageViewModel>();

            //View Budger Hour Details
            navHelper.Register<IBudgetedHourDetailsPageViewModel, BudgetedHourDetailsPage, BudgetedHourDetailsPageViewModel>();

            //View Contractor requested hour estimates
            navHelper.Register<IBudgetEstimatedHoursPageViewModel, BudgetEstimatedHoursPage, BudgetEstimatedHoursPageViewModel>();
            #endregion
        }

        /// <summary>
        /// Registers the settings area, all in the three-type form.
        /// </summary>
        static void RegisterSettingsPages(INavigationHelper navHelper)
        {
            navHelper.Register<IAppSettingsPageViewModel, AppSettingsPage, AppSettingsPageViewModel>();

            navHelper.Register<INotificationSettingsPageViewModel, NotificationSettingsPage, NotificationSettingsPageViewModel>();

            navHelper.Register<IProjectSettingsPageViewModel, ProjectSettingsPage, ProjectSettingsPageViewModel>();

            navHelper.Register<ITypesSettingsPageViewModel, TypesSettingsPage, TypesSettingsPageViewModel>();

            //Register Support Page
            navHelper.Register<ISupportPageViewModel, SupportPage, SupportPageViewModel>();

            // Pairs IAccountSettingsPageViewModel and AccountSettingsPageViewModel with a page
            // class named AccountingSettingsPage. The generic arguments decide the pairing, so the
            // differing page name has no effect on it.
            navHelper.Register<IAccountSettingsPageViewModel, AccountingSettingsPage, AccountSettingsPageViewModel>();
        }

        /// <summary>
        /// Registers pages tied to no single main tab: the main tabbed shell, sign-in and retry,
        /// splash, forced update, maintenance, media tools, generic list pickers and web views. Two
        /// of them use the read-only form with a concrete model type.
        /// </summary>
        static void RegisterStandAlonePages(INavigationHelper navHelper)
        {
            //Images Carousel
            navHelper.RegisterReadOnlyPage<ImageCarouselDisplayModel, ImagesCarouselPage>();

            // Uses the read-only form with a concrete view model type rather than an interface, as
            // the calendar page does in RegisterSharedPages.
            navHelper.RegisterReadOnlyPage<FileDisplayWebViewPageViewModel, FileDisplayWebViewPage>();

            // Splash, forced-update and maintenance pages are three separate registrations, each
            // with its own interface.
            navHelper.Register<IExtendedSplashScreenViewModel, ExtendedSplashScreen, ExtendedSplashScreenViewModel>();

            navHelper.Register<IForceAppUpdatePageViewModel, ForceAppUpdatePage, ForceAppUpdatePageViewModel>();

            navHelper.Register<IMaintenancePageViewModel, MaintenancePage, MaintenancePageViewModel>();

            //Register MainTabbed Page
            navHelper.Register<IMainTabPageViewModel, MainTabPage, MainTabPageViewModel>();

            // Sign-in and retry sign-in are separate registrations, each with its own interface
            // and view model.
            navHelper.Register<ISignInPageViewModel, SignInPage, SignInPageViewModel>();

            //Photo Display Page (this is only triggered rarely in notifications)
            navHelper.Register<IPhotoDisplayPageViewModel, PhotoDisplayPage, PhotoDisplayPageViewModel>();

            navHelper.Register<IRetrySignInPageViewModel, RetrySignInPage, RetrySignInPageViewModel>();

            // The media uploader and media labels pages are registered here. The labels page is
            // distinct from NewMediaLabelsPage in the project media region.
            navHelper.Register<IMediaUploaderPageViewModel, MediaUploaderPage, MediaUploaderPageViewModel>();

            navHelper.Register<IMediaLabelsPageViewModel, MediaLabelsPage, MediaLabelsPageViewModel>();

            //Display List of Items that when selected will be returned
            navHelper.Register<IDefaultOneRowDisplayListPageViewModel, DefaultOneRowDisplayListPage, DefaultOneRowDisplayListPageViewModel>();

            //Display List of Items that uses a sort of multiselect UX
            navHelper.Register<IDefaultOneRowMultiSelectableItemsListPageViewModel, DefaultOneRowMultiSelectableItemsListPage, DefaultOneRowMultiSelectableItemsListPageViewModel>();

            //Display Webview in community
            navHelper.Register<ICommunityWebViewPageViewModel, CommunityWebViewPage, CommunityWebViewPageViewModel>();
        }

        /// <summary>
        /// Registers the time clock pages. The tab's views, TimeClockEntries and NewTimeClockMain,
        /// are registered in RegisterViews instead.
        /// </summary>
        static void RegisterTimeClockPages(INavigationHelper navHelper)
        {
            //Add/Edit TimeEntry
            navHelper.Register<IAddEditTimeEntryPageViewModel, AddEditTimeEntryPage, AddEditTimeEntryPageViewModel>();

            //Clock Out Notes
            navHelper.Register<IClockOutNotesPageViewModel, ClockOutNotesPage, ClockOutNotesPageViewModel>();

            //Filter Options For Time Clock TimeEntries
            navHelper.Register<ITimeClockEntriesFilterPageViewModel, TimeClockEntriesFilterPage, TimeClockEntriesFilterPageViewModel>();

            //Clock In/Out Landing
            navHelper.Register<ITimeClockLandingPageViewModel, TimeClockLandingPage, TimeClockLandingPageViewModel>();

            //Select from list to set properties on model
            navHelper.Register<ITimeClockSelectableItemsPageViewModel, TimeClockSelectableItemsPage, TimeClockSelectableItemsPageViewModel>();

            //TimeEntry Details
            navHelper.Register<ITimeEntryDetailsPageViewModel, TimeEntryDetailsPage, TimeEntryDetailsPageViewModel>();
        }

        static void RegisterTasksPages(INavigationHelper navHelper)
        {
            //Registration for Tasks relates to viewmodels and logic related to tasks across the app
            //Tasks - formerly my Schedule Tasks + any other Tasks page that originates from a different type
            navHelper.Register<ITasksPageViewModel, TasksPage, TasksPageViewModel>();

            // Task details and task filter pages belong to the same Tasks area as the list above,
            // each under its own interface.
            navHelper.Register<ITaskDetailsPageViewModel, TaskDetailsPage, TaskDetailsPageViewModel>();

            navHelper.Register<ITasksFilterPageViewModel, TasksFilterPage, TasksFilterPageViewModel>();
        }

        #endregion
        #region RegisterViews
        /// <summary>
        /// Views go through the same three-type Register call as pages, so the helper receives no
        /// separate signal that these types are views.
        /// </summary>
        static void RegisterViews(INavigationHelper navHelper)
        {
            //Views are not pages and instead relate to the top tabbed view in time clock which TimeClockEntries and
            //NewTimeClock differ between

            //Non-Pages
            navHelper.Register<ITimeClockEntriesViewModel, TimeClockEntries, TimeClockEntriesViewModel>();

            //Non-Pages
            navHelper.Register<INewTimeClockViewModel, NewTimeClockMain, NewTimeClockViewModel>();

            // The budget and summary project financials views are registered here as views. The
            // project financials landing page is a separate registration among the project pages.
            navHelper.Register<IProjectFinancialsBudgetViewModel, ProjectFinancialsBudget, ProjectFinancialsBudgetViewModel>();

            // The summary view is the final registration that RegisterElements makes.
            navHelper.Register<IProjectFinancialsSummaryViewModel, ProjectFinancialsSummary, ProjectFinancialsSummaryViewModel>();
        }
        #endregion
    }
}
