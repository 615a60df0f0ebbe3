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

        MoreThanOneCharacterChanged = 4
    }
}
