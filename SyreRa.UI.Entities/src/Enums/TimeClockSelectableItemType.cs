using System.ComponentModel;

namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Represents the types of items in Drop-down. 
    /// </summary>
    public enum TimeClockSelectableItemType
    {
        /// <summary>
        /// Default.
        /// </summary>
        Project,

        /// <summary>
        /// Activity.
        /// </summary>
        Activity,

        /// <summary>
        /// EntryType.
        /// </summary>
        [Description("Type")]
        EntryType,

        /// <summary>
        /// Employee.
        /// </summary>
        [Description("TeamMember")]
        Employee
    }
}
