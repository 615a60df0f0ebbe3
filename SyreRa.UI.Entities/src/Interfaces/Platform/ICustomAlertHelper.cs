/*
 * Shows a custom alert with a chosen text alignment; confirmationButtonText is optional and
 * defaults to null.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface ICustomAlertHelper
    {
        Task DisplayCustomAlertAsync(CustomAlertTextAlignType alignType, string title, string message, string confirmationButtonText = null);
    }
}
