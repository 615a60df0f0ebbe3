namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    /// <summary>
    /// Numbering starts at 1, so 0 matches no type.
    /// </summary>
    public enum SelectionItemType
    {
        Specification = 1,

        FreeForm = 2,

        PreDefined = 3
    }
}
