using System;

namespace SyreRa.Components.Enums
{
    /// <summary>
    /// Controls the balance of the text between a primary (Or heavy) text color and
    /// a secondary (or light) text color.
    /// </summary>
    [Flags]
    public enum RowDisplayTextBalance
    {
        /// <summary>
        /// Only set the color of the primary label.
        /// </summary>
        Primary = 0x1,
        /// <summary>
        /// Only set the color of the decoration (or secondary) label.
        /// </summary>
        Decoration = 0x2,
        /// <summary>
        /// Set both the primary and decoration label colors.
        /// </summary>
        Balanced = 0x4,
        /// <summary>
        /// Both the primary and decoration label colors.
        /// 
        /// Apply intelligent text color detection to apply
        /// a primary color that will easily overpower
        /// the decoration color.
        /// </summary>
        BalancedPrimaryAuto = 0x5,
        /// <summary>
        /// Both the primary and decoration label colors.
        /// 
        /// Apply intelligent text color detection to apply
        /// a decoration color that will light enough so it
        /// is overpowered by the primary color.
        /// </summary>
        BalancedDecorationAuto = 0x6
    }
}
