namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// On is 0 here, while MediaVisibilityType has Off as 0. Do not cast between the two.
    /// </summary>
    public enum ConversationVisibilityType
    {
        On = 0,
        Off = 1,
        ViewOnly = 2,
        NotAvailable = 3,

        // Names the callers use, each with a value of its own after the original members.
        All = 4,
        Custom = 5,
        Everyone = 6,
        HomeOwnerAndSelectedPartners = 7,
        Visible_To_Limited_Partners = 8,
        Visible_To_Project_Partners = 9
    }
}
