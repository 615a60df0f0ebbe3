namespace SyreRa.Components.Accordion
{
    /// <summary>
    /// One leaf of an accordion branch; AccordionLeafDisplay binds to these values and passes the
    /// whole model to its command when tapped.
    /// </summary>
    public class AccordionLeafDisplayModel
    {
        /// <summary>
        /// Id of the item the leaf stands for; also the leaf's automation id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Text of the leaf.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Number shown in the leaf's badge when <see cref="ShowCount"/> is true.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Shows the count badge.
        /// </summary>
        public bool ShowCount { get; set; }

        /// <summary>
        /// Shows the completed mark.
        /// </summary>
        public bool IsCompleted { get; set; }
    }
}
