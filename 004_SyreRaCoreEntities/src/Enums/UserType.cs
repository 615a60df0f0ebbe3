namespace SyreRa.Core.Entities.Enums
{
    public enum UserType
    {
        /// <summary>
        /// None is -1, so Contractor holds the default value 0.
        /// </summary>
        None = -1,

        Contractor = 0,

        Client = 1,

        Partner = 2,

        Admin = 3
    }
}
