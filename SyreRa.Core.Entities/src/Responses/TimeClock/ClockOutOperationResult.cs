/*
 * OperationResult telling whether clocking out will create multiple time entries.
 */
namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class ClockOutOperationResult : OperationResult
    {
        public bool WillClockOutResultInMultipleEntries { get; set; }
    }
}
