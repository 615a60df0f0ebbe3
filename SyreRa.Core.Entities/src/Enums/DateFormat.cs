using System.ComponentModel;

namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Format1 and Format2 carry their .NET format pattern in a Description attribute. For 19 March
    /// 2019, Format1 gives "Tue, Mar 19, 2019". Default is 0 and has no pattern, so callers must
    /// handle it apart.
    /// </summary>
    public enum DateFormat
    {
        /// <summary>
        /// Project Specific
        /// Default 
        /// </summary>
        Default = 0,

        /// <summary>
        /// (TUE, Mar 19, 2019)
        /// </summary>
        [Description("ddd, MMM dd, yyyy")]
        Format1 = 1,

        /// <summary>
        /// (TUE, 19 Mar 2019)
        /// </summary>
        [Description("ddd, dd MMM yyyy")]
        Format2 = 2,

        /// <summary>
        /// (19-03-2019)
        /// This is a temporary format applied to a single MainTab enabled project for comparison purposes. For further 
        /// details, please check the method GetDateFormats located at MainTabBaseViewModel.cs
        /// </summary>
        UnitTestFormat = 999999999,

        // Names the callers use for the original members.
        International = Format2,
        InternationalFormat = Format2,
        MonthDayYear = Format1,
        UnitedStatesFormat = Format1,
        mmddyyyy = Format1
    }
}
