using System.ComponentModel;

namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Possible value for dateTime formats.
    /// </summary>
    public enum DateFormat
    {
        /// <summary>
        /// Default Format - None
        /// </summary>
        Default,

        /// <summary>
        /// MM/dd/yyyy
        /// </summary>
        [Description("ddd, MMM dd, yyyy")]
        Format1,
        
        /// <summary>
        /// dd/MM/yyyy
        /// </summary>
        [Description("ddd, dd MMM yyyy")]
        Format2,

        /// <summary>
        /// Used to determine whether this is a unit test or not.
        /// </summary>
        UnitTestFormat = 999999999
    }
}
