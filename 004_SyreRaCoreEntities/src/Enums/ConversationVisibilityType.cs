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
        NotAvailable = 3
    }
}
