namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Class containing Application Constants.
    /// </summary>
    public static partial class PresentationConstants
    {
        /// <summary>
        /// Page names.
        /// </summary>
        public static class PageNames
        {
            /// <summary>
            /// Used to reference BidConversations Page - Name of the Page.
            /// </summary>
            public const string BidConversationsPage = nameof(BidConversationsPage);

            /// <summary>
            /// Used to reference Cache.
            /// </summary>
            public const string Cache = nameof(Cache);

            /// <summary>
            /// Used to reference CeoDashboardPage.
            /// </summary>
            public const string CeoDashboardPage = nameof(CeoDashboardPage);

            /// <summary>
            /// Shared Communications Page - Name of the page.
            /// </summary>
            public const string ConversationsPage = nameof(ConversationsPage);

            /// <summary>
            /// Display Conversations Page for Contractor Roles.
            /// </summary>
            public const string CommunicationsPage = nameof(CommunicationsPage);

            /// <summary>
            /// Page for Single Project Users.
            /// </summary>
            public const string CommunicationsPageSingle = nameof(CommunicationsPageSingle);

            /// <summary>
            /// Page for Communications, Filtering the type.
            /// </summary>
            public const string ConversationsPageWithType = nameof(ConversationsPageWithType);

            /// <summary>
            /// Used to reference Contacts Page - Name of the Page.
            /// </summary>
            public const string ContactsPage = nameof(ContactsPage);

            /// <summary>
            /// Used to reference ConversationsThread Page - Name of the Page.
            /// </summary>
            public const string ConversationThreadPage = nameof(ConversationThreadPage);

            /// <summary>
            /// Displays crash page.
            /// </summary>
            public const string Crash = nameof(Crash);

            /// <summary>
            /// Displayes diag page.
            /// </summary>
            public const string Diag = nameof(Diag);

            /// <summary>
            /// Display ExtendedSplashScreen page.
            /// </summary>
            public const string ExtendedSplashScreen = nameof(ExtendedSplashScreen);

            /// <summary>
            /// Used to reference FileDisplayWebViewModel - Name of the Page. This page is used to display
            /// the given file in the WebView.
            /// </summary>
            public const string FileDisplayWebviewPage = nameof(FileDisplayWebviewPage);

            /// <summary>
            /// Represents ForceAppUpdateScreen page.
            /// </summary>
            public const string ForceAppUpdateScreen = nameof(ForceAppUpdateScreen);

            /// <summary>
            /// Displays ImagesCarousel Page.
            /// </summary>
            public const string ImagesCarouselPage = nameof(ImagesCarouselPage);

            /// <summary>
            /// Displays Individual Message Visibility page.
            /// </summary>
            public const string IndividualMessageVisibility = nameof(IndividualMessageVisibility);

            /// <summary>
            /// Displays Logging Page.
            /// </summary>
            public const string Logging = nameof(Logging);

            /// <summary>
            /// Displays Login Page.
            /// </summary>
            public const string Login = nameof(Login);

            /// <summary>
            /// Displays main page.
            /// </summary>
            public const string Main = nameof(Main);

            /// <summary>
            /// Displays main page for contractor.
            /// </summary>
            public const string MainContractor = nameof(MainContractor);

            /// <summary>
            /// Displays main page for single project user.
            /// </summary>
            public const string MainSingleProject = nameof(MainSingleProject);

            /// <summary>
            /// Displays MaintenancePage.
            /// </summary>
            public const string MaintenancePage = nameof(MaintenancePage);

            /// <summary>
            /// Displays more page.
            /// </summary>
            public const string MoreTabsPage = nameof(MoreTabsPage);

            /// <summary>
            /// Displays move comment topic page.
            /// </summary>
            public const string MoveCommentConversationsPage = nameof(MoveCommentConversationsPage);

            /// <summary>
            /// Used to reference Move Comment Topic page.
            /// </summary>
            public const string MoveCommentTopicPage = nameof(MoveCommentTopicPage);

            /// <summary>
            /// Display new message page.
            /// </summary>
            public const string NewMessagePage = nameof(NewMessagePage);

            /// <summary>
            /// Displays PartnerVisibilityPage.
            /// </summary>
            public const string PartnerVisibilityPage = nameof(PartnerVisibilityPage);

            /// <summary>
            /// Displays perf page.
            /// </summary>
            public const string Perf = nameof(Perf);

            /// <summary>
            /// Displayes Project details page.
            /// </summary>
            public const string ProjectDetailsPage = nameof(ProjectDetailsPage);

            /// <summary>
            /// Displays projects settings page.
            /// </summary>
            public const string ProjectSettingsPage = nameof(ProjectSettingsPage);

            /// <summary>
            /// Displays project filter page.
            /// </summary>
            public const string ProjectsFilterPage = nameof(ProjectsFilterPage);

            /// <summary>
            /// Displays project page.
            /// </summary>
            public const string ProjectsPage = nameof(ProjectsPage);

            /// <summary>
            /// Displays project page for single project user.
            /// </summary>
            public const string ProjectsPageSingle = nameof(ProjectsPageSingle);

            /// <summary>
            /// Displays sample modal.
            /// </summary>
            public const string SampleModal = nameof(SampleModal);

            /// <summary>
            /// Displays SelectProjectPage.
            /// </summary>
            public const string SelectProjectPage = nameof(SelectProjectPage);

            /// <summary>
            /// Displays settings page.
            /// </summary>
            public const string Settings = nameof(Settings);

            /// <summary>
            /// Displays settings projects page.
            /// </summary>
            public const string SettingsProjects = nameof(SettingsProjects);

            /// <summary>
            /// Displays settings types page.
            /// </summary>
            public const string SettingsTypes = nameof(SettingsTypes);

            /// <summary>
            /// Displays task page.
            /// </summary>
            public const string TaskPage = nameof(TaskPage);

            /// <summary>
            /// Displays task view.
            /// </summary>
            public const string TaskView = nameof(TaskView);

            /// <summary>
            /// Displays time clock page native.
            /// </summary>
            public const string TimeClockPageNative = nameof(TimeClockPageNative);

            /// <summary>
            /// Displays Visibility page.
            /// </summary>
            public const string VisibilityPage = nameof(VisibilityPage);

            /// <summary>
            /// Displays web view.
            /// </summary>
            public const string WebView = nameof(WebView);
        }
    }
}
