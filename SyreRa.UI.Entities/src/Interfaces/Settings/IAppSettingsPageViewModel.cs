/*
 * Declares the app settings page. It exposes the user's name, email, image and placeholder text,
 * and the app version. Commands open help, support, community, legal, notification, contacts and
 * performance pages, sign the user out, add to the home screen and switch workspace. Visibility
 * flags gate the community, contacts, performance and workspace rows, and the current workspace is
 * exposed as a display model.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.Interfaces.Settings
{
    public interface IAppSettingsPageViewModel : INavigatingViewModel
    {
        ICommand AddToHomeScreen { get; }
        /// <summary>
        /// This flag is get-only, unlike the other visibility flags, so only the implementation
        /// sets it.
        /// </summary>
        bool IsAddToHomeScreenVisible { get; }
        ICommand NavigateToHelpCenter { get; }
        ICommand NavigateToSupportPage { get; }
        ICommand NavigateToCommunityPage { get; }
        ICommand NavigateToPrivacyPolicy { get; }
        ICommand NavigateToTermsOfUse { get; }
        ICommand NavigateToNotificationSettings { get; }
        ICommand NavigateToContactsPage { get; }
        ICommand NavigateToPerformancePage { get; }
        ICommand SignOut { get; }
        string UserDisplayName { get; }
        string UserImagePlaceholderText { get; }
        string UserImageUrl { get; set; }
        string AppVersion { get; }
        bool IsCommunityVisible { get; set; }
        bool IsContactsVisible { get; set; }
        bool IsPerformanceVisible { get; set; }
        string UserEmail { get; set; }
        bool IsSwitchWorkSpaceDisplayVisible { get; set; }
        ICommand NavigateToSwitchWorkSpace { get; }
        bool IsCurrentWorkSpaceDisplayVisible { get; set; }
        WorkSpaceUserDisplayModel CurrentWorkSpaceDisplayModel { get; set; }
        string PageTitle { get; set; }
    }
}
