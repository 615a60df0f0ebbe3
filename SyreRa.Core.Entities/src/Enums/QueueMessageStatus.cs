using System;

namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to represent the status of the queue messages created on Android for sync storage.
    /// </summary>
    public enum QueueMessageStatus
    {
        /// <summary>
        /// Status for the message added to the Queue. If any errors occur during the storage updation, the queue message will remain on this status for retrying.
        /// </summary>
        Pending = 0,

        /// <summary>
        /// This status indicates that for the first retry attempt, queue message attempted to send data to the server, but failed due to some Client or Server
        /// side error. The queue message will continue retrying automatically based on the schedule.
        /// </summary>
        Failed = 1,

        /// <summary>
        /// This status indicates that the queue message was successfully sent to the server and the data was updated successfully.
        /// </summary>
        Sent = 2,

        /// <summary>
        /// This status indicates that the queue messages has cycled thorugh all retry attempts (Two max retries, 1 second interval) on second day,
        /// and not able to update data on server for some reason (eat , network time outs, etc), and is hence marked as Dead for a day,
        /// Status will be reset automatically to Pending on the third day and one retry attempt will be made. If server errors are resolved,
        /// then the data will reach the server. If a data exceeds a grace limit after which it becomes stale, the process of reach the server
        /// for that message will be abandoned by the server side. If existing time clock entry has been updated from the web since we attempted to
        /// send our time clock entry to the web API, the web API will simply discard our queue message) and the user will receive a notification.
        /// Dead queue messages will not be retried.
        /// </summary>
        Dead = 3,

        // Names the callers use, each with a value of its own after the original members.
        FailedRetryable = 4,
        Retrying = 5,
        Successful = 6
    }
}
