namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Same is 0. Any change of more than one character falls into MoreThanOneCharacterChanged.
    /// </summary>
    public enum StringCompareChangeType
    {
        Same = 0,

        StringAdded = 1,

        StringRemoved = 2,

        StringEdited = 3,

        MoreThanOneCharacterChanged = 4,

        // The names the callers use, each the same value as its original member.
        NoChange = Same,
        Add = StringAdded,
        Remove = StringRemoved,
        Replace = StringEdited,
        ManyChanges = MoreThanOneCharacterChanged
    }
}
