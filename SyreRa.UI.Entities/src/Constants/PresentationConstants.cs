namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Class containing Application Constants.
    /// </summary>
    public static partial class PresentationConstants
    {
        /// <summary>
        /// Most images one message may carry.
        /// </summary>
        public const int MessaegeImageLimitCount = 5;

        /// <summary>
        /// Pins ready event description.
        /// </summary>
        public const string PinsReady = nameof(PinsReady);

        /// <summary>
        /// History ready event description.
        /// </summary>
        public const string HistoryReady = nameof(HistoryReady);

        /// <summary>
        /// Project milestones ready event description.
        /// </summary>
        public const string ProjectMilestonesReady = nameof(ProjectMilestonesReady);

        /// <summary>
        /// Constant for adding manual entry allowed.
        /// </summary>
        public const string AddingManualEntryAllowed = nameof(AddingManualEntryAllowed);

        /// <summary>
        /// Refersh all data event.
        /// </summary>
        public const string RefreshAllData = nameof(RefreshAllData);

        /// <summary>
        /// Update projects event.
        /// </summary>
        public const string UpdateProjects = nameof(UpdateProjects);

        /// <summary>
        /// Refresh required event.
        /// </summary>
        public const string RefreshRequired = nameof(RefreshRequired);

        /// <summary>
        /// Maximum number of image count on message.
        /// </summary>
        public const int MaximumMessageImageCount = 5;

        /// <summary>
        /// Minimum search length allowed.
        /// </summary>
        public const int MinimumSearchLength = 3;

        /// <summary>
        /// Email validation pattern.
        /// </summary>
        public const string EmailValidationPatern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

        /// <summary>
        /// Update project overview toolbar items.
        /// </summary>
        public const string UpdateProjectOverviewToolbarItems = nameof(UpdateProjectOverviewToolbarItems);

        /// <summary>
        /// Update time entry detail toolbar items.
        /// </summary>
        public const string UpdateTimeEntryDetailToolBar = nameof(UpdateTimeEntryDetailToolBar);

        /// <summary>
        /// Update conversation page toolbar items.
        /// </summary>
        public const string UpdateConversationPageToolbarItems = nameof(UpdateConversationPageToolbarItems);

        /// <summary>
        /// Update conversation thread page toolbar items.
        /// </summary>
        public const string UpdateConversationThreadPageToolbarItems = nameof(UpdateConversationThreadPageToolbarItems);

        /// <summary>
        /// Update communications event.
        /// </summary>
        public const string UpdateCommunications = nameof(UpdateCommunications);

        /// <summary>
        /// Updates the chat display after returning to ScheduleTaskDetailsPage from MediaPickerPage
        /// </summary>
        public const string UpdateScheduleTaskDetailsPageChatDisplay = nameof(UpdateScheduleTaskDetailsPageChatDisplay);

        /// <summary>
        /// Update calendar special dates event
        /// </summary>
        public const string UpdateCalendarSpecialDates = nameof(UpdateCalendarSpecialDates);

        /// <summary>
        /// Calendar Data ready event
        /// </summary>
        public const string CalendarDataReady = nameof(CalendarDataReady);

        /// <summary>
        /// Selectable items for Unit Types dropdown are ready event
        /// </summary>
        public const string UnitTypesReady = nameof(UnitTypesReady);

        /// <summary>
        /// Selectable items for Charge Types dropdown are ready event
        /// </summary>
        public const string ChargeTypesReady = nameof(ChargeTypesReady);

        /// <summary>
        /// Used in Main Page to trigger Feedback Dialog based on which tab is currently visible.
        /// </summary>
        public const string MainTabPositionChanged = nameof(MainTabPositionChanged);

        /// <summary>
        /// Loads picker items based on enum types.
        /// </summary>
        public const string PickerItemsReady = nameof(PickerItemsReady);

        /// <summary>
        /// Focus change order decline reason text editor event
        /// </summary>
        public const string FocusChangeOrderDeclineReasonTextEditor = nameof(FocusChangeOrderDeclineReasonTextEditor);

        /// <summary>
        /// Builder contractor id
        /// </summary>
        public const int DalravexContractorId = 10106;

        /// <summary>
        /// Updates the chat display after returning to PurchaseOrderDetailsPage from MediaPickerPage
        /// </summary>
        public const string UpdatePurchaseOrderDetailsPageChatDisplay = nameof(UpdatePurchaseOrderDetailsPageChatDisplay);

        /// <summary>
        /// Actions to be reported by Analytics.
        /// </summary>
        public static class ActionResult
        {
            /// <summary>
            /// Error performed.
            /// </summary>
            public const string Error = nameof(Error);

            /// <summary>
            /// Success executed.
            /// </summary>
            public const string Success = nameof(Success);
        };

        /// <summary>
        /// Event names for Google Analytics.
        /// </summary>
        public static class EventName
        {
            /// <summary>
            /// EventName for adding an image.
            /// </summary>
            public const string AddImage = nameof(AddImage);

            /// <summary>
            /// EventName for clocked in successfully.
            /// </summary>
            public const string ClockedInSuccessfully = nameof(ClockedInSuccessfully);

            /// <summary>
            /// EventName for clocked out from entry detail page.
            /// </summary>
            public const string ClockedOutFromEntryDetail = nameof(ClockedOutFromEntryDetail);

            /// <summary>
            /// EventName for clocked out successfully.
            /// </summary>
            public const string ClockedOutSuccessfully = nameof(ClockedOutSuccessfully);

            /// <summary>
            /// EventName for clock in failed.
            /// </summary>
            public const string ClockInFailed = nameof(ClockInFailed);

            /// <summary>
            /// EventName for clock in unsuccessful.
            /// </summary>
            public const string ClockInUnSuccessfull = nameof(ClockInUnSuccessfull);

            /// <summary>
            /// EventName for clock in user already clocked in.
            /// </summary>
            public const string ClockInUnSuccessfullAsUserAlreadyClockedIn = nameof(ClockInUnSuccessfullAsUserAlreadyClockedIn);

            /// <summary>
            /// EventName for clock out failed.
            /// </summary>
            public const string ClockOutFailed = nameof(ClockOutFailed);

            /// <summary>
            /// EventName for failed to clock in because of overlapping conflict.
            /// </summary>
            public const string TimeClockFutureOverlappingEntryExists = nameof(TimeClockFutureOverlappingEntryExists);

            /// <summary>
            /// EventName for clock out notes page loaded successfully.
            /// </summary>
            public const string ClockOutNotesPageLoadingSuccessfull = nameof(ClockOutNotesPageLoadingSuccessfull);

            /// <summary>
            /// EventName for cloocked out and resulted in multiple entries.
            /// </summary>
            public const string ClockoutResultedinMultipleEntries = nameof(ClockoutResultedinMultipleEntries);

            /// <summary>
            /// EventName for clock out unsuccessful.
            /// </summary>
            public const string ClockOutUnSuccessfull = nameof(ClockOutUnSuccessfull);

            /// <summary>
            /// EventName for clock out unsuccessful as user already clocked out.
            /// </summary>
            public const string ClockOutUnSuccessfullAsUserAlreadyClockedOut = nameof(ClockOutUnSuccessfullAsUserAlreadyClockedOut);

            /// <summary>
            /// EventName for clock out unsuccessful from entry detail as user already clocked out.
            /// </summary>
            public const string ClockOutUnSuccessfullfromEntryDetailasUserAlreadyClockedout = nameof(ClockOutUnSuccessfullfromEntryDetailasUserAlreadyClockedout);

            /// <summary>
            /// EventName for entry details page loaded.
            /// </summary>
            public const string EntryDetailsPageLoaded = nameof(EntryDetailsPageLoaded);

            /// <summary>
            /// EventName for failed ro clock out from entry detail.
            /// </summary>
            public const string FailedtoClockOutFromEntryDetail = nameof(FailedtoClockOutFromEntryDetail);

            /// <summary>
            /// EventName for failed to load entry details page.
            /// </summary>
            public const string FailedtoLoadEntryDetailsPage = nameof(FailedtoLoadEntryDetailsPage);

            /// <summary>
            /// EventName for failed to load time clock entries page.
            /// </summary>
            public const string FailedToLoadTimeClockEntriesPage = nameof(FailedToLoadTimeClockEntriesPage);

            /// <summary>
             /// Notification on Generic Doh Screen and Server Call Failed Scenarios.
             /// </summary>
            public const string GenericDoh = "Doh screen on ";

            /// <summary>
            /// Notification when browser is launched.
            /// </summary>
            public const string LaunchBrowser = nameof(LaunchBrowser);

            /// <summary>
            /// Notification when browser is externally launched.
            /// </summary>
            public const string LaunchExternalBrowser = nameof(LaunchExternalBrowser);

            /// <summary>
            /// Notification when edit time clock entry page is loaded.
            /// </summary>
            public const string LoadedEditEntryPage = "Loaded Time Clock Entry Page";

            /// <summary>
            /// Loading clock in page.
            /// </summary>
            public const string LoadingClockInPage = nameof(LoadingClockInPage);

            /// <summary>
            /// Loaded clock out page.
            /// </summary>
            public const string LoadingClockOutPage = nameof(LoadingClockOutPage);

            /// <summary>
            /// Loaded Emplyee in filter page.
            /// </summary>
            public const string LoadingEmployeesinTimeClockEntryFilterPage = nameof(LoadingEmployeesinTimeClockEntryFilterPage);

            /// <summary>
            /// Load existing time clock entries.
            /// </summary>
            public const string LoadingExistingTimeClockEntriesAfterNewFilterisApplied = nameof(LoadingExistingTimeClockEntriesAfterNewFilterisApplied);

            /// <summary>
            /// Load time clock entry page.
            /// </summary>
            public const string LoadingTimeClockEntriesPageFromServer = nameof(LoadingTimeClockEntriesPageFromServer);

            /// <summary>
            /// EventName for Logout.
            /// </summary>
            public const string Logout = nameof(Logout);

            /// <summary>
            /// Notification when navigated to Bid conversation page from side menu.
            /// </summary>
            public const string NavigateToBidConversationsPage = nameof(NavigateToBidConversationsPage);

            /// <summary>
            /// Notification when navigated to conversations page.
            /// </summary>
            public const string NavigateToConversationsPage = nameof(NavigateToConversationsPage);

            /// <summary>
            /// Notification when navigated to conversations page from a contractor.
            /// </summary>
            public const string NavigateToConversationsPageContractor = nameof(NavigateToConversationsPageContractor);

            /// <summary>
            /// Notification when navigated to conversations page from specific type.
            /// </summary>
            public const string NavigateToConversationsPageWithType = nameof(NavigateToConversationsPageWithType);

            /// <summary>
            /// Notification when navigated to conversation thread page.
            /// </summary>
            public const string NavigateToConversationThreadPage = nameof(NavigateToConversationThreadPage);

            /// <summary>
            /// Notification when navigated to Images carousel page.
            /// </summary>
            public const string NavigateToImagesCarouselPage = nameof(NavigateToImagesCarouselPage);

            /// <summary>
            /// Notification when navigated to individual message visibility page.
            /// </summary>
            public const string NavigateToIndividualMessageVisibility = nameof(NavigateToIndividualMessageVisibility);

            /// <summary>
            /// Notification when navigated to login page.
            /// </summary>
            public const string NavigateToLogin = nameof(NavigateToLogin);

            /// <summary>
            /// Notification when navigated to main page.
            /// </summary>
            public const string NavigateToMain = nameof(NavigateToMain);

            /// <summary>
            /// Notification when navigated to main page for contractor.
            /// </summary>
            public const string NavigateToMainContractor = nameof(NavigateToMainContractor);

            /// <summary>
            /// Notification when navigated to main page for single project user.
            /// </summary>
            public const string NavigateToMainSingleProject = nameof(NavigateToMainSingleProject);

            /// <summary>
            /// Notification when moving comment to another Topic.
            /// </summary>
            public const string NavigateToMoveCommentTopicPage = nameof(NavigateToMoveCommentTopicPage);

            /// <summary>
            /// Notification when navigated to new message page.
            /// </summary>
            public const string NavigateToNewMessage = nameof(NavigateToNewMessage);

            /// <summary>
            /// Notification when navigated to partner visibility page.
            /// </summary>
            public const string NavigateToPartnerVisibilityPage = nameof(NavigateToPartnerVisibilityPage);

            /// <summary>
            /// Navigated to project details page.
            /// </summary>
            public const string NavigateToProjectDetailsPage = nameof(NavigateToProjectDetailsPage);

            /// <summary>
            /// Navigated to project details page from projects page for a contractor.
            /// </summary>
            public const string NavigateToProjectDetailsPageContractor = nameof(NavigateToProjectDetailsPageContractor);

            /// <summary>
            /// Notification when navigated to project filter page.
            /// </summary>
            public const string NavigateToProjectsFilter = nameof(NavigateToProjectsFilter);

            /// <summary>
            /// Notification when navigated to project select page.
            /// </summary>
            public const string NavigateToSelectProject = nameof(NavigateToSelectProject);

            /// <summary>
            /// Notification when navigated to settings page.
            /// </summary>
            public const string NavigateToSettings = nameof(NavigateToSettings);

            /// <summary>
            /// Notification when navigated to settings projects page.
            /// </summary>
            public const string NavigateToSettingsProjectsPage = nameof(NavigateToSettingsProjectsPage);

            /// <summary>
            /// Notification when navigated to settings types.
            /// </summary>
            public const string NavigateToSettingsTypes = nameof(NavigateToSettingsTypes);

            /// <summary>
            /// Notification when navigated to settings types page.
            /// </summary>
            public const string NavigateToSettingsTypesPage = nameof(NavigateToSettingsTypesPage);

            /// <summary>
            /// Notification when navigated to edit timeclock entry page.
            /// </summary>
            public const string NavigateToTimeClockEditEntryPage = "Navigate to Edit TimeClock Entry Page";

            /// <summary>
            /// Notification when navigated to visibility page.
            /// </summary>
            public const string NavigateToVisibilityPage = nameof(NavigateToVisibilityPage);

            /// <summary>
            /// Notification when navigated to back to entries list after filter is selected.
            /// </summary>
            public const string NavigatingBacktoEntriesListAfterSelectingEmployeeFilter = nameof(NavigatingBacktoEntriesListAfterSelectingEmployeeFilter);

            /// <summary>
            /// Notification for navigation scenario from clock out notes to clockout page.
            /// </summary>
            public const string NavigatingtoClockOutPagefromClockOutNotes = nameof(NavigatingtoClockOutPagefromClockOutNotes);

            /// <summary>
            /// Notification for edit entry page from entry details page.
            /// </summary>
            public const string NavigatingtoEditEntryfromEntryDetailsPage = nameof(NavigatingtoEditEntryfromEntryDetailsPage);

            /// <summary>
            /// Notification for entry details page for timeclock.
            /// </summary>
            public const string NavigatingtoEntryDetailsPage = nameof(NavigatingtoEntryDetailsPage);

            /// <summary>
            /// Notification for entry filter page for timeclock.
            /// </summary>
            public const string NavigatingtoEntryFilterPage = nameof(NavigatingtoEntryFilterPage);

            /// <summary>
            /// Notification for notes page from clockout page.
            /// </summary>
            public const string NavigatingtoNotesPageFromClockOutPage = nameof(NavigatingtoNotesPageFromClockOutPage);

            /// <summary>
            /// Notification for navigating to activities page from clockout page.
            /// </summary>
            public const string NavigatingtoTimeClockActivitiesFromClockOutPage = nameof(NavigatingtoTimeClockActivitiesFromClockOutPage);

            /// <summary>
            /// Notification for navigating to entry type page from clockout page.
            /// </summary>
            public const string NavigatingtoTimeClockEntryTypesFromClockOutPage = nameof(NavigatingtoTimeClockEntryTypesFromClockOutPage);

            /// <summary>
            /// Notification for navigating to projects page from clockout page.
            /// </summary>
            public const string NavigatingtoTimeClockProjectsFromClockOutPage = nameof(NavigatingtoTimeClockProjectsFromClockOutPage);

            /// <summary>
            /// Notification for save notes.
            /// </summary>
            public const string NotesSaved = nameof(NotesSaved);

            /// <summary>
            /// EventName for reset password.
            /// </summary>
            public const string ResetPassword = nameof(ResetPassword);

            /// <summary>
            /// EventName for Reset Settings.
            /// </summary>
            public const string ResetSettings = nameof(ResetSettings);

            /// <summary>
            /// EventName for Send a New Message.
            /// </summary>
            public const string SendNewMessage = nameof(SendNewMessage);

            /// <summary>
            /// Notification when switch time entry is successful.
            /// </summary>
            public const string SwitchTimeEntrySuccessful = nameof(SwitchTimeEntrySuccessful);

            /// <summary>
            /// Notification when switch time entry is unsucessfull.
            /// </summary>
            public const string SwitchTimeEntryUnsuccessfull = nameof(SwitchTimeEntryUnsuccessfull);

            /// <summary>
            /// Notification after applying Employee filter.
            /// </summary>
            public const string TimeClockEntryFilterEmployeeSelected = nameof(TimeClockEntryFilterEmployeeSelected);

            /// <summary>
            /// Notification when time clock loading page fails.
            /// </summary>
            public const string TimeClockLoadingPageFailed = nameof(TimeClockLoadingPageFailed);

            /// <summary>
            /// Notification after updating timeclock entry was saved.
            /// </summary>
            public const string UpdateTimeClockEntry = "Update Time Clock Entry";

            /// <summary>
            /// Notification when Search Bar is focused.
            /// </summary>
            public const string UserStartsSearchingHisEntries = "UserStartsSearchingHisEntries";

            /// <summary>
            /// EventName for new selection created for Change Order
            /// </summary>
            public const string NewSelectionCreatedForChangeOrder = "NewSelectionCreatedForChangeOrder";

            /// <summary>
            /// Notification failed to laod the specs and selections page.
            /// </summary>
            public const string SpecsAndSelectionsPageFailed = "SpecsAndSelectionsPageFailed";

            /// <summary>
            /// Event name for a failed load of the specs and selections details list. Most names in
            /// this class come from nameof, but this value is a literal. Renaming the constant
            /// leaves the reported string unchanged. Editing the string changes the name events are
            /// reported under and splits them from events already recorded.
            /// </summary>
            public const string SpecsAndSelectionDetailsListLoadingFailed = "SpecsAndSelectionDetailsListLoadingFailed";

            /// <summary>
            /// Event name for a failed load of a single specs and selections detail. It differs
            /// from the list failure above only by the word "List". If the two strings were made
            /// equal, both failures would report as one event.
            /// </summary>
            public const string SpecsAndSelectionDetailsLoadingFailed = "SpecsAndSelectionDetailsLoadingFailed";

            /// <summary>
            /// Event name reported when a spec is loaded. The value has a space and does not match
            /// the constant name, so search reports for "Loading Spec", not the member name.
            /// </summary>
            public const string LoadingSpec = "Loading Spec";

            /// <summary>
            /// Event name for making a selection, paired with ClearSelection below. Both values are
            /// spaced phrases rather than the constant names.
            /// </summary>
            public const string MakeSelection = "Make Selection";

            /// <summary>
            /// Event name for clearing a selection, the counterpart of MakeSelection. Keep both
            /// phrased alike so they line up when compared.
            /// </summary>
            public const string ClearSelection = "Clear Selection";

            /// <summary>
            /// Event name for completing a schedule task with the slider. It shares the prefix
            /// "Completing Schedule Task by" with the button variant below, so only the last word
            /// tells the two paths apart. Keep the prefix identical in both.
            /// </summary>
            public const string CompleteScheduleTaskBySlider = "Completing Schedule Task by Slider";

            /// <summary>
            /// Event name for completing a schedule task with the button. See the slider variant
            /// above for the shared prefix.
            /// </summary>
            public const string CompleteScheduleTaskByButton = "Completing Schedule Task by Button";

            /// <summary>
            /// Event name for saving a change order as a draft. Unlike the spaced phrases above,
            /// the value equals the constant name, as nameof would give.
            /// </summary>
            public const string ChangeOrderSavedAsDraft = "ChangeOrderSavedAsDraft";

            /// <summary>
            /// Event name for releasing a change order. It is named the same way as
            /// ChangeOrderSavedAsDraft, with the value equal to the constant name.
            /// </summary>
            public const string ChangeOrderReleased = "ChangeOrderReleased";

            /// <summary>
            /// Event name for saving budgeted hours; the value matches the constant name. Every
            /// value in EventName is a const string, so it is compiled into calling assemblies.
            /// After changing one, rebuild every assembly that uses it, or old callers keep
            /// reporting the old name.
            /// </summary>
            public const string BudgetedHourSaved = "BudgetedHourSaved";
        }
    }
}
