namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    public enum SelectionItemSourceType
    {
        /// <summary>
        /// NotAssigned is 0, the default value.
        /// </summary>
        NotAssigned = 0,

        ChangeOrders = 1,

        // Names the callers use, each with a value of its own after the original members.
        SpecsAndSelections = 2
    }
}
