/*
 * None is -1, and the rest count up from 0, so InLoan is 3.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum ChangeOrderPaymentStatus
    {
        None = -1,
        NotBilled,
        Billed,
        Paid,
        InLoan
    }
}
