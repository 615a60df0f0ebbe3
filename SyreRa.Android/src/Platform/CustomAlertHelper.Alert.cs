using System.Threading.Tasks;
using Acr.UserDialogs;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Android.Platform
{
    public partial class CustomAlertHelper
    {
        /// <summary>
        /// Shows the message in a plain alert with one button ("OK" when no text is given) and
        /// completes when the user dismisses it. The plain alert has no text alignment, so
        /// <paramref name="alignType"/> does not change it.
        /// </summary>
        public Task DisplayCustomAlertAsync(CustomAlertTextAlignType alignType, string title, string message, string confirmationButtonText = null)
        {
            return UserDialogs.Instance.AlertAsync(message, title, confirmationButtonText ?? "OK");
        }
    }
}
