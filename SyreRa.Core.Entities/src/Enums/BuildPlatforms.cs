namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position, so appending is the only change that keeps existing values.
    /// </summary>
    public enum BuildPlatforms
    {
        iPhone,
        Android,
        UnitTests,

        // Names the callers use, each with a value of its own after the original members.
        Adhoc,
        Ios,
        iOS
    }
}
