namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// No values are given, so each member's number is its position. Inserting a member shifts
    /// every later one.
    /// </summary>
    public enum BuildConfigurations
    {
        DevGali,
        DevNeeraj,
        Debug,
        DevLuc,
        DevSankaran,
        Release,
        AppCenterTests,
        Staging,
        Production,

        // Names the callers use, each with a value of its own after the original members.
        UITests
    }
}
