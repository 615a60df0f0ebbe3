namespace SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections
{
    /// <summary>
    /// Numbering starts at 1, so 0 matches no type.
    /// </summary>
    public enum SelectionItemType
    {
        Specification = 1,

        FreeForm = 2,

        PreDefined = 3,

        // Names the callers use: one that spells an original member takes its value, the others have
        // values of their own after the original members.
        BasicSelection = 4,
        FreeFormSelection = FreeForm, // the free-form item, as the option details read its type
        FreeformChoice = FreeForm, // the free-form item, as the selection details read its type
        OpenEndedChoice = 7
    }
}
