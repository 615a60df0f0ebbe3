// Stand-in for Acr.UserDialogs.IUserDialogs (alerts, confirms and action sheets).
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Shows dialogs and returns what the user chose.
    /// </summary>
    public interface IUserDialogs
    {
        /// <summary>
        /// Shows a list of choices; returns the text of the one chosen.
        /// </summary>
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        /// <summary>
        /// Shows a message with one button.
        /// </summary>
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        /// <summary>
        /// Asks a yes/no question; true when the user confirms.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }
}
