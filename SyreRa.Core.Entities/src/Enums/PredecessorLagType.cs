/*
 * Units for a predecessor lag, with the explicit values Day 0, Week 1 and Month 2.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum PredecessorLagType
    {
        Day = 0,

        Week = 1,

        Month = 2
    }
}
