namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A result kept in memory for one contractor.
    /// </summary>
    public class GenericBaseRepositoryResponse<T> : BaseRepositoryResponse
    {
        /// <summary>
        /// The contractor the result was fetched for.
        /// </summary>
        public int ContractorId { get; set; }

        /// <summary>
        /// The kept result.
        /// </summary>
        public T Result { get; set; }
    }
}
