using System;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// The record stored in the local database for a typed document: the object and when it was
    /// last synced with the service. A document id holds one such record at a time.
    /// </summary>
    public class LocalStorageDocument<T>
    {
        /// <summary>
        /// When the object was last fetched from the service (UTC).
        /// </summary>
        public DateTime LastSyncedDateTime { get; set; }

        /// <summary>
        /// The stored object.
        /// </summary>
        public T ObjectToSave { get; set; }
    }
}
