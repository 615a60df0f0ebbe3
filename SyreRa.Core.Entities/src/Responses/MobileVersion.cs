/*
 * Version code for an app and OS type, flagging breaks with earlier versions.
 */
namespace SyreRa.Core.Entities.Responses
{
    public class MobileVersion
    {
        public int AppTypeId { get; set; }

        public bool BreaksPrevious { get; set; }

        public int OSTypeId { get; set; }

        public int VersionCode { get; set; }
    }
}
