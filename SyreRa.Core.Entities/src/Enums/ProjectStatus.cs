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

        Archived = 2,

        // Names the callers use, each with a value of its own after the original members, but
        // Unknown, which takes Prospect's value (the purchase-order list reads a prospect project
        // by it).
        Accepted = 3,
        All = 4,
        Bid = 5,
        Closed = 6,
        CompletedProportionally = 7,
        Construction = 8,
        Estimate = 9,
        FilterPending = 10,
        Lead = 11,
        Lost = 12,
        Other = 13,
        PreConstruction = 14,
        Prospective = 15,
        Template = 16,
        Unknown = Prospect
    }
}
