namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum representing user roles.
    /// Used currently for Uploading files and images.
    /// </summary>
    public enum UserRole
    {
        /// <summary>
        /// Only 2 and 3 are defined, so no member holds 0 or 1.
        /// </summary>
        ContractorAdmin = 2,

        AccessFinancials = 3,

        // Names the callers use: each means an original member and takes its value.
        Owner = ContractorAdmin,
        ProjectManager = AccessFinancials
    }
}
