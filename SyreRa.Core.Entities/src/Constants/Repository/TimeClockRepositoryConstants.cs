/*
 * Document ids for time clock data. Seven fixed ids have no id part. Two helpers join a private
 * prefix to an entry id, so entry 88 gives "timeClockEntryDetailsDocument_88".
 */
namespace SyreRa.Core.Entities.Constants.Repository
{
    public static class TimeClockRepositoryConstants
    {
        public const string TimeClockDataDocumentId = "tc_001";
        public const string TimeClockEntriesDocumentId = "tc_002";
		public const string TimeEntryDetailsDocumentId = "tc_003";
		public const string TimeEntryHistoryDocumentId = "tc_004";

		public const string OfflineTimeClockEntriesDocumentId = "tc_005";
		public const string TimeClockQueueMessagesDocumentId = "tc_006";
		public const string OfflineTimeClockAccessDocumentId = "offlinetimeclockaccessdocument";

		const string TimeClockEntryDetailsDocumentId = "timeClockEntryDetailsDocument";
		const string TimeEntryChangeHistoryDocumentId = "timeEntryChangeHistoryDocument";

        public static string GetTimeClockEntryDetailsDocument(int timeEntryId)
        {
            return string.Format("{0}_{1}", TimeClockEntryDetailsDocumentId, timeEntryId);
        }

        /// <summary>
        /// Keyed by entry id like the details document, but under its own prefix, so the two ids
        /// never collide.
        /// </summary>
        public static string GetTimeEntryChangeHistorysDocument(int entryId)
        {
            return string.Format("{0}_{1}", TimeEntryChangeHistoryDocumentId, entryId);
        }
	}
}
