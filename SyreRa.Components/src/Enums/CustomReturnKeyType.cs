namespace SyreRa.Components.Enums
{
    /// <summary>
    /// Specify the type of return key on keyboards.
    /// </summary>
    public enum CustomReturnKeyType
    {
        /// <summary>
        /// Go key.
        /// </summary>
        Go,
        /// <summary>
        /// Next key.
        /// </summary>
        Next,
        /// <summary>
        /// Done key.
        /// </summary>
        Done,
        /// <summary>
        /// Send key.
        /// </summary>
        Send,
        /// <summary>
        /// Search key.
        /// </summary>
        Search
    }
}
