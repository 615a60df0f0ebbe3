namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position, so appending is the only change that keeps existing values.
    /// </summary>
    public enum BuildPlatforms
    {
        iPhone,
        Android,
        UnitTests
    }
}
