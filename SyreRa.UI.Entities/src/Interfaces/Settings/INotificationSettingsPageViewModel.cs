/*
 * Declares notification settings: whether a device token exists, an active flag with its toggle
 * command, and names of the selected project group and trigger types. It also has commands that
 * open those settings pages and a reset command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.Settings
{
    public interface INotificationSettingsPageViewModel : INavigatingViewModel
    {
        bool HasDeviceToken { get; set; }
        bool CanFilterProjects { get; }
        bool AreNotificationsActive { get; set; }
        bool CanToggleNotifications { get; }
        string SelectedProjectGroupName { get; }
        string SelectedNotificationTriggerTypeNames { get; }
        ICommand ToggleAreNotificationsActive { get; }
        ICommand NavigateToProjectSettingsPage { get; }
        ICommand NavigateToTypeSettingsPage { get; }
        ICommand ResetNotificationSettings { get; }
    }
}
