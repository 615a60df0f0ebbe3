/*
 * Puts a string on the Android system clipboard as plain text, fetching the clipboard service from
 * the application context on every call.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using Android.Content;

namespace SyreRa.Core.Android.Platform
{
    public class ClipboardHelper : IClipboardHelper
    {
        public void CopyToClipboard(string textToCopy)
        {
            var clipboardManager = (ClipboardManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ClipboardService);

            // The same text serves as both the clip's label and its content.
            ClipData clip = ClipData.NewPlainText(textToCopy, textToCopy);
            clipboardManager.PrimaryClip = clip;
        }
    }
}
