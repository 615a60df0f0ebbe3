namespace SyreRa.Components.Enums
{
    /// <summary>
    /// Where a row display takes its taps.
    /// </summary>
    public enum MotionArea
    {
        /// <summary>
        /// The row's inner layout takes the taps and runs the row's command.
        /// </summary>
        RowLayout,
        /// <summary>
        /// Taps anywhere in the row pass through to the row view itself, so the gesture
        /// recognizers the page puts on the row handle them.
        /// </summary>
        FullContent,
    }
}
