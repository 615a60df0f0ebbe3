using System;

namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// Base of the results a repository keeps in memory: it records when the result was fetched,
    /// so the repository can tell when it is due for a refresh.
    /// </summary>
    public class BaseRepositoryResponse
    {
        /// <summary>
        /// When the result was fetched (UTC).
        /// </summary>
        public DateTime LastRefreshTime { get; set; }
    }
}
