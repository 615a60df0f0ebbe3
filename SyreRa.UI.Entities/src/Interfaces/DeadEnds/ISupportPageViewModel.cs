/*
 * Declares support-page commands for calling a phone number, sending an email, and opening
 * long-press menus on either entry.
 */
using SyreRa.Core.Entities.Responses;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface ISupportPageViewModel : INavigatingViewModel
    {
        // Command
        ICommand ShowEmailLongPressMenu { get; }
        ICommand ShowPhoneLongPressMenu { get; }
        ICommand CallPhoneNumber { get; }
        ICommand SendEmail { get; }
    }
}
