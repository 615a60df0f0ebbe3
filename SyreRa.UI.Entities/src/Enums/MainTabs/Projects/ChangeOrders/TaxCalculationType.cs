namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.ChangeOrders
{
    /// <summary>
    /// How the tax of an extra charge is entered.
    /// </summary>
    public enum TaxCalculationType
    {
        /// <summary>
        /// A fixed tax amount.
        /// </summary>
        Amount,

        /// <summary>
        /// A tax rate applied to the charge.
        /// </summary>
        Rate
    }
}
