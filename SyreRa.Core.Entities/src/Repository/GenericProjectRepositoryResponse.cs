namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A result kept in memory for one project.
    /// </summary>
    public class GenericProjectRepositoryResponse<T> : BaseRepositoryResponse
    {
        /// <summary>
        /// The project the result was fetched for.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// The kept result.
        /// </summary>
        public T Result { get; set; }
    }
}
