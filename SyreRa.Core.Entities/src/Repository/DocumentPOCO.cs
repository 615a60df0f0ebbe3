using System;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A document whose content is an object of type T rather than a string. It is kept in the
    /// local store as a <see cref="LocalStorageDocument{T}"/> and can be served locally while it
    /// is younger than <see cref="MinutesToRefresh"/>.
    /// </summary>
    public class DocumentPOCO<T> : DocumentBase
    {
        /// <summary>
        /// The content read locally or fetched from the service.
        /// </summary>
        public new T RawContent { get; set; }

        /// <summary>
        /// Fetches the content from the service; null means the document is only read locally.
        /// </summary>
        public new Func<Task<T>> RetrievalTask { get; set; }

        /// <summary>
        /// When true, local content younger than <see cref="MinutesToRefresh"/> is returned
        /// without asking the service.
        /// </summary>
        public bool CheckForLastRefreshTime { get; set; }

        /// <summary>
        /// How many minutes local content stays fresh.
        /// </summary>
        public int MinutesToRefresh { get; set; }

        /// <summary>
        /// True when the content came from the service on this retrieval.
        /// </summary>
        public bool DidFetchFromServer { get; set; }
    }
}
