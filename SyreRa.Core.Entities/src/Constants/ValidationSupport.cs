/*
 * Holds negative integer error codes for the timesheet clock-in and clock-out state checks.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class ValidationSupport
    {
        //Error Codes
        public const int TIMESHEETS_USER_ALREADY_CLOCKED_IN = -1701;

        public const int TIMESHEETS_USER_NOT_CLOCKED_IN = -1713;
    }
}
