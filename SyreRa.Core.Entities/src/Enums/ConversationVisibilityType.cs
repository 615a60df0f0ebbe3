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

        // Names the callers use, after the original members: conversations shared with all of
        // the project's clients or partners, or with the selected ones, each in three wordings.
        All = 4,
        Custom = 5,
        Everyone = All,
        HomeOwnerAndSelectedPartners = Custom,
        Visible_To_Project_Partners = All,
        Visible_To_Limited_Partners = Custom
    }
}
