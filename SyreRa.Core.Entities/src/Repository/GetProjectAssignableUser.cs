namespace SyreRa.Core.Entities.Repository
{
    /// <summary>
    /// A list of assignable users kept in memory for one project.
    /// </summary>
    public class GetProjectAssignableUser : GetAssignableUsers
    {
        /// <summary>
        /// The project the list was fetched for.
        /// </summary>
        public int ProjectId { get; set; }
    }
}
