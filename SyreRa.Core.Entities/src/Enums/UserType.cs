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

        Admin = 3,

        // Names the callers use: one that means an original member takes its value, the others have
        // values of their own after the original members.
        Administrator = 4,
        AppUser = 5,
        Builder = Contractor, // the contractor's staff, as the change-order and overview code name them
        ClientContact = Client, // the client, whose budget line notes show only when visible to clients
        ClientPortalUser = 8,
        ClientTeam = 9,
        ClientViewer = 10,
        Company = Partner, // a trade partner's company, as the purchase-order code names it
        Contact = 12,
        Cotractor = 13,
        Field = 14,
        HomeOwner = Contractor, // the contractor's users, who always see the schedule calendar
        Homeowner = Client, // the client, as the conversations menu and the change-order memo name it
        Individual = Contractor, // the contractor's staff accepting a purchase order on its partner's behalf, as its details name them
        InvitedClient = 18,
        MetropolitanTeam = 19,
        OneTimeClient = Client, // the client, as the main tabs and financials name it
        Owner = Contractor, // the contractor, to whom the message visibility page shows its partner update
        PMO = 22,
        Pro = Contractor,
        ProjectClient = Client,
        ProjectTeamMember = Contractor, // the contractor's staff, as the change-order approvals name them
        Subcontractor = Client, // the client, as the change-order list and schedule task name it
        SuperAdmin = 27,
        TeamMember = Contractor, // the contractor's staff, as the purchase-order notification list names them
        TradePartner = Partner, // a trade partner, as the purchase-order, change-order and conversations code name it
        TradePartnerPortalUser = 30
    }
}
