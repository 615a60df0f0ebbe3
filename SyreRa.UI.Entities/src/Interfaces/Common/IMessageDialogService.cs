/*
 * Abstracts modal dialogs behind awaitable calls: a plain message, a confirmation that returns a
 * bool, and an action sheet that returns the chosen option string.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Common
{
    public interface IMessageDialogService
    {
        Task<string> DisplayActionSheet(string title, params string[] options);

        Task ShowMessage(string title, string message, string confirmationButtonText = null);

        Task<bool> ConfirmAsync(string title, string message, string confirmationButtonText, string cancelText);
    }
}
