/*
 * OperationResult saying whether switching will create multiple time entries; defaults false.
 */
namespace SyreRa.Core.Entities.Responses.TimeClock
{
    public class SwitchTimeEntryResponse : OperationResult
    {
        public bool WillCreateMultipleTimeEntries { get; set; } = false;
    }
}
