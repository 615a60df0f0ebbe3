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
        UITests,

        // This machine: the API and web-view addresses come from the SYRERA_API_URL and
        // SYRERA_WEB_URL settings (see ClientConstants.Init).
        Local
    }
}
