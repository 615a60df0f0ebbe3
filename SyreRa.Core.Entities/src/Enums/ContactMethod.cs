/*
 * The explicit values make EmailAndSMS, 3, equal to Email plus SMS (1 + 2).
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum ContactMethod
    {
        None = 0,
        Email = 1,
        SMS = 2,
        EmailAndSMS = 3
    }
}
