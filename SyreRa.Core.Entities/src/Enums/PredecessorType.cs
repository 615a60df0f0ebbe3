using System.ComponentModel;

namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Each member carries its two-letter code as a Description attribute, for example
    /// FinishToStart gives "FS". Renumbering these values or editing the codes changes how stored
    /// links are read and shown. FinishToStart is 2, not 0, even though it is the most common case
    /// in the examples.
    /// </summary>
    public enum PredecessorType
    {
        /// <summary>
        /// Required for start of the succesor task to start when the predecessor task starts. 
        /// Indicates that the successor task will be able start after the predecessor starts.
        /// For example, "Paint Interior Walls Second Coat starts after Paint Interior Walls 
        /// First Coat starts."
        /// </summary>
        [Description("SS")]
        StartToStart = 0,

        /// <summary>
        /// Required for completion of the successor task to follow the start date of the predecessor 
        /// task. Indicates that the successor task will be able to start only after the predecessor 
        /// ends.
        /// </summary>
        [Description("SF")]
        StartToFinish = 1,

        /// <summary>
        /// Required for start of the successor task to follow the completion of the predecessor task. 
        /// Indicates that the successor task will be abe to begin only after the predecessor ends. 
        /// For example, "Lay Foundation Slab Form after Concrete Works for Foundation Slab Form" or 
        /// "Order Cabinets after Determine Cabinet Configuration."
        /// </summary>
        [Description("FS")]
        FinishToStart = 2,

        /// <summary>
        /// Required for completion of the successor task to coincide with the completion of the predecessor 
        /// task. Indicates that the successor cannot end before the predecessor ends. For example, 
        /// "Completing Site Landscaping Drawing coincided with Completing ExteriorRough Openings."
        /// </summary>
        [Description("FF")]
        FinishToFinish = 3,

        // Other names the callers use for the same types.
        FS = FinishToStart,
        FinishFinish = FinishToFinish,
        FinishStart = FinishToStart,
        StartFinish = StartToFinish,
        StartStart = StartToStart
    }
}
