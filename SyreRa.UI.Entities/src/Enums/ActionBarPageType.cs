namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Represent the various types of pages where action bar item is to be displayed.
    /// </summary>
    public enum ActionBarPageType
    {
        /// <summary>
        /// Default None
        /// </summary>
        None,

        /// <summary>
        /// AddItem from Project Overview
        /// </summary>
        AddItem,

        /// <summary>
        /// Add Time from Project Overview.
        /// </summary>
        ProjectOverview,

        // Names the callers use, each with a value of its own after the original members.
        AddItems = 3
    }
}
