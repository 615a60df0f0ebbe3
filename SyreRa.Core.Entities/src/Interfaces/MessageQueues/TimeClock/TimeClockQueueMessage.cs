using System;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Interfaces.MessageQueues.TimeClock
{
    /// <summary>
    /// A time clock action taken offline, queued in the local store until it is sent to the
    /// server.
    /// </summary>
    public class TimeClockQueueMessage
    {
        /// <summary>
        /// The GUID of the local time entry the action applies to.
        /// </summary>
        public Guid EntryGUID { get; set; }

        /// <summary>
        /// For a switch, the GUID of the entry being left; otherwise empty.
        /// </summary>
        public Guid TimeEntryGuidToSwitchFrom { get; set; }

        /// <summary>
        /// The server id of the entry once the action has synced; -1 until then.
        /// </summary>
        public int TimeEntryId { get; set; }

        /// <summary>
        /// The queued action.
        /// </summary>
        public TimeClockOperationType OperationType { get; set; }

        /// <summary>
        /// Where the message is in its sending.
        /// </summary>
        public QueueMessageStatus Status { get; set; }

        /// <summary>
        /// When the message was queued (UTC).
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// How many extra attempts were made to send the message.
        /// </summary>
        public int Retries { get; set; }
    }
}
