namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    public enum SelectionItemSourceType
    {
        /// <summary>
        /// NotAssigned is 0, the default value.
        /// </summary>
        NotAssigned = 0,

        ChangeOrders = 1
    }
}
