/*
 * Holds the identifier string of the new-message shortcut.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class PNSConstants
    {
        public const string NewMessageShortcutIdentifier = "com.syrera.htmlapp.newMessage";
    }
}
