using System;
using System.Net;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A document kept in the local store under an id and a key, with its content as a string
    /// (usually JSON). The data storage service fills the content from the store and, when online,
    /// from the retrieval task, and records how that went.
    /// </summary>
    public class DocumentBase
    {
        /// <summary>
        /// The id of the document (the collection in the local store).
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// The key of the value inside the document.
        /// </summary>
        public string DocumentKey { get; set; }

        /// <summary>
        /// Fetches the content from the service; null means the document is only read locally.
        /// </summary>
        public Func<Task<string>> RetrievalTask { get; set; }

        /// <summary>
        /// The content read locally or fetched from the service.
        /// </summary>
        public string RawContent { get; set; }

        /// <summary>
        /// True when the local store held content for this document.
        /// </summary>
        public bool IsLocalDataAvailable { get; set; }

        /// <summary>
        /// True when a background fetch brought content that differs from the local content.
        /// </summary>
        public bool IsNewDataAvailableFromFetchSync { get; set; }

        /// <summary>
        /// When the content was last fetched from the service (UTC).
        /// </summary>
        public DateTime LastSynced { get; set; }

        /// <summary>
        /// True when the last fetch from the service failed.
        /// </summary>
        public bool DidRetrievalTaskFailed { get; set; }

        /// <summary>
        /// The exception of the last failed fetch, if any.
        /// </summary>
        public Exception LastDocumentException { get; set; }

        /// <summary>
        /// The HTTP status the service answered with when the fetch failed.
        /// </summary>
        public HttpStatusCode StatusDataFromServer { get; set; }
    }
}
