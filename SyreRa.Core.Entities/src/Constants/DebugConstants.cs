/*
 * Holds a single key name, DebugDeviceToken, whose value equals its name.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class DebugConstants
    {
        public const string DebugDeviceToken = "DebugDeviceToken";
    }
}
