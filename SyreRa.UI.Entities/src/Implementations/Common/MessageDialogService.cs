/*
 * Wraps the dialog library behind IMessageDialogService, supplying translated Cancel and OK labels
 * where callers give none, and reorders title and message into the library's message-first
 * argument order.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.Entities.Interfaces.Common;

namespace SyreRa.UI.Entities.Implementations.Common
{
    public class MessageDialogService : IMessageDialogService
    {
        private readonly IUserDialogs _dialog;

        /// <summary>
        /// Looked up through TranslateExtension on every access, so the label follows the current
        /// translation rather than being cached.
        /// </summary>
        private static string Cancel => TranslateExtension.GetValue("MessageDialog_Cancel_Label", false, false);
        private static string Ok => TranslateExtension.GetValue("MessageDialog_Ok_Label", false, false);

        public MessageDialogService(IUserDialogs dialog)
        {
            _dialog = dialog;
        }

        public async Task<string> DisplayActionSheet(string title, params string[] options)
        {
            // Passes no destructive button and no cancellation token; the returned string is the
            // text of the chosen button.
            return await _dialog.ActionSheetAsync(title, Cancel, null, null, options);
        }

        public async Task ShowMessage(string title, string message, string confirmationButtonText = null)
        {
            await _dialog.AlertAsync(message, title, confirmationButtonText ?? Ok);
        }

        public async Task<bool> ConfirmAsync(string title, string message, string confirmationButtonText, string cancelText)
        {
            return await _dialog.ConfirmAsync(message, title, confirmationButtonText, cancelText);
        }
    }
}
