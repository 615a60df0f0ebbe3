// Stand-in for Shiny.Jobs.InternetAccess (the network a job needs).
namespace Shiny.Jobs
{
    /// <summary>
    /// The network a job needs to run.
    /// </summary>
    public enum InternetAccess
    {
        /// <summary>No network needed.</summary>
        None,

        /// <summary>Any network.</summary>
        Any,

        /// <summary>A network that is not metered.</summary>
        Unmetered
    }
}
