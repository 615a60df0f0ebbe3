/*
 * Two period units with implicit values: Day is 0 and Week is 1.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum DurationPeriod
    {
        Day, Week
    }
}
