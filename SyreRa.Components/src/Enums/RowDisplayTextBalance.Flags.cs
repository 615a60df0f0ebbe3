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
        BalancedDecorationAuto = 0x6,

        // The names the pages use for the balances above.
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        FavorPrimary = Primary,
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        LeftLarger = Primary,
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        PrimaryWeighting = Primary,
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        FundamentalPrimaryTextOverDecorationText = Primary,
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        ThirtyOneToSixtyNine = Primary,
        /// <summary>
        /// Same as <see cref="Primary"/>: the primary text gets most of the row.
        /// </summary>
        DesignMatch = Primary,
        /// <summary>
        /// Same as <see cref="Balanced"/>: both texts share the row evenly.
        /// </summary>
        Equal = Balanced,
        /// <summary>
        /// Same as <see cref="Balanced"/>: both texts share the row evenly.
        /// </summary>
        Even = Balanced,
        /// <summary>
        /// Same as <see cref="Balanced"/>: both texts share the row evenly.
        /// </summary>
        EvenlyBalanced = Balanced,
        /// <summary>
        /// Same as <see cref="Balanced"/>: both texts share the row evenly.
        /// </summary>
        BalanceFromText = Balanced,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        PrimaryOnly = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        PrimaryFull = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        OneColumn = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        NinetyOneToOneHundred = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        ImageRight = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        Start = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedDecorationAuto"/>: the primary text takes the row.
        /// </summary>
        Asymmetric = BalancedDecorationAuto,
        /// <summary>
        /// Same as <see cref="BalancedPrimaryAuto"/>: the decoration text takes the row.
        /// </summary>
        FavorDecoration = BalancedPrimaryAuto,
        /// <summary>
        /// Same as <see cref="BalancedPrimaryAuto"/>: the decoration text takes the row.
        /// </summary>
        DecorationHeavy = BalancedPrimaryAuto,
        /// <summary>
        /// Same as <see cref="BalancedPrimaryAuto"/>: the decoration text takes the row.
        /// </summary>
        FixedPrimaryWidth = BalancedPrimaryAuto,
        /// <summary>
        /// Same as <see cref="BalancedPrimaryAuto"/>: the decoration text takes the row.
        /// </summary>
        Right = BalancedPrimaryAuto
    }
}
