namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Prospect is -1, so Active holds 0, which is also the default value.
    /// </summary>
    public enum ProjectStatus
    {
        Prospect = -1,

        Active = 0,

        Warranty = 1,

        Archived = 2
    }
}
