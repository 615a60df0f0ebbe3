/*
 * Copies a given text string onto the device clipboard.
 */
namespace SyreRa.Core.Entities.Interfaces.Platform
{
    public interface IClipboardHelper
    {
        void CopyToClipboard(string textToCopy);
    }
}
