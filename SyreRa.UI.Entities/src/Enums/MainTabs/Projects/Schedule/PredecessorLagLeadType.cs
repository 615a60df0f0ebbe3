namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.Schedule
{
    /// <summary>
    /// Whether a predecessor's days are a lag (positive) or a lead (negative).
    /// </summary>
    public enum PredecessorLagLeadType
    {
        /// <summary>
        /// The task starts the given days after its predecessor.
        /// </summary>
        Lag,

        /// <summary>
        /// The task starts the given days before its predecessor.
        /// </summary>
        Lead
    }
}
