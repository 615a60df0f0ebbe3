namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Values are not in order and have gaps, with Selections 13 listed after Leads 19. Keep each
    /// number as it is.
    /// </summary>
    public enum FeatureType
    {
        PurchaseOrders = 3,
        TimeClock = 4,
        ProjectOverview = 5,
        Financials = 6,
        ChangeOrders = 12,
        Bidding = 15,
        Leads = 19,
        Selections = 13,
        ClientLoginAccess = 22,
        CeoDashboard = 30,

        // Names the callers use, each with a value of its own after the original members.
        ContactLeadManagement = 31,
        EnableClientAccess = 32,
        EstimateAndPotentialSelections = 33,
        OrderedSelectionWorkflow = 34,
        Part_Project_Bids = 35,
        Part_Project_Contract = 36,
        Part_Reports_DailyLogs = 37,
        ProjectCategoriesSelectionsColors = 38,
        Scheduling = 39,
        SubscriptionTimeClock = 40
    }
}
