/*
 * Lets the user pick which notification trigger types apply, on a settings page filled through
 * ReceiveData. ReceiveData builds a fixed list of trigger types, orders it by numeric value, drops
 * AssignedOnly for Field users, wraps each type in a SelectableItemDisplayModel and pre-selects
 * those in the incoming list. ToggleType keeps the choice consistent: All and Off exclude every
 * other type, and picking any other type clears All and Off. UpdateTypes sends the chosen types to
 * the settings service, hands them back to the notification settings page model and pops the page.
 * ReceiveData must run first, since it sets both the settings object and the list of offered
 * types.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.SettingsNotification;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;

using MvvmHelpers;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.Settings
{
    public class TypesSettingsPageViewModel : NavigatingViewModel, ITypesSettingsPageViewModel, INavigatingViewModel
    {
        private DevicePushNotificationSettingsResult _pushNotificationSettings;
        private ISettingsService _settingsService;
        /// <summary>
        /// The types offered to the current user, in display order. It stays empty until
        /// ReceiveData runs, and UpdateTypesAsync builds its result only from this list.
        /// </summary>
        List<NotificationTriggerType> _allNotificationTriggerTypesForUserType = new List<NotificationTriggerType>();

        public TypesSettingsPageViewModel(
            ISettingsService settingsService,
            IAnalyticsService analytics,
            IMessageDialogService dialog,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(analytics,
                                               dialog,
                                               userDataHelper,
                                               navigationHelper)
        {
            _settingsService = settingsService;
            NotificationTriggerTypes = new ObservableRangeCollection<SelectableItemDisplayModel>();

            Load = BaseCommand.FromTask(async o => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async o => await RetryAsync());
            ToggleType = BaseCommand.FromTask(async o => await ToggleTypeAsync((SelectableItemDisplayModel)o));
            UpdateTypes = BaseCommand.FromTask(async o => await UpdateTypesAsync());
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> NotificationTriggerTypes { get; }

        public ICommand ToggleType { get; }

        public ICommand UpdateTypes { get; }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Any other payload is ignored and leaves the current list and settings untouched.
            if (!(dataToReceive is TypesSettingsDataTransfer pageParams))
                return;

            _pushNotificationSettings = pageParams.NotificationSettings;

            NotificationTriggerTypes.Clear();

            // The trigger types this page describes; the enum also holds the conversation toggles.
            _allNotificationTriggerTypesForUserType = new List<NotificationTriggerType> { NotificationTriggerType.Off, NotificationTriggerType.All, NotificationTriggerType.AssignedOnly, NotificationTriggerType.WhereResponded, NotificationTriggerType.AtMentionsOnly };
            // Orders by the enum's numeric value, so the on-screen order follows the enum
            // declaration values, not the order listed above.
            _allNotificationTriggerTypesForUserType = _allNotificationTriggerTypesForUserType.OrderBy(SortNotificationTypes).ToList();
            // The removal runs after sorting, so the remaining types keep their numeric order.
            if (pageParams.UserType == UserType.Field)
            {
                _allNotificationTriggerTypesForUserType.RemoveAll(v => v == NotificationTriggerType.AssignedOnly);
            }
            NotificationTriggerTypes.AddRange(_allNotificationTriggerTypesForUserType.Select(ConvertToDisplayModel), NotifyCollectionChangedAction.Add);
            foreach (var notificationTriggerType in NotificationTriggerTypes)
            {
                // Matching is by integer value. A type in the incoming list that is not shown here
                // selects nothing, and duplicates have no extra effect.
                notificationTriggerType.IsSelected = pageParams.NotificationTriggerTypeList.Any(x => (int)x == notificationTriggerType.TypeId);
            }
        }

        private decimal SortNotificationTypes(NotificationTriggerType type)
        {
            // Casting through int to decimal keeps the same order as the plain enum values.
            return Convert.ToDecimal((int)type);
        }

        protected override Task ClearModelData()
        {
            NotificationTriggerTypes.Clear();
            return Task.CompletedTask;
        }

        private SelectableItemDisplayModel ConvertToDisplayModel(NotificationTriggerType type)
        {
            return new SelectableItemDisplayModel
            {
                Description = ConvertTypeToDescription(type),
                GroupName = "",
                TypeId = (int)type
            };
        }

        /// <summary>
        /// Only these five values have text. Any other enum value, such as the conversation
        /// toggles, throws.
        /// </summary>
        public static string ConvertTypeToDescription(NotificationTriggerType type)
        {
            switch (type)
            {
                case NotificationTriggerType.Off:
                    return GetTranslation("None");
                case NotificationTriggerType.All:
                    return GetTranslation("All");
                case NotificationTriggerType.AssignedOnly:
                    return GetTranslation("AssignedOnly");
                case NotificationTriggerType.WhereResponded:
                    return GetTranslation("WhereResponded");
                case NotificationTriggerType.AtMentionsOnly:
                    return GetTranslation("AtMentionsOnly");
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Nothing is fetched here. The list is already filled by ReceiveData, so this only clears
        /// the busy and error states so the content is shown.
        /// </summary>
        private async Task LoadDataAsync()
        {
            LoadCompleted = true;
            IsBusy = false;
            ShowErrorScreen = false;

            await Task.CompletedTask;
        }

        private Task RetryAsync()
        {
            return Task.CompletedTask;
        }

        private async Task ToggleTypeAsync(SelectableItemDisplayModel selectableItemDisplayModel)
        {
            // All and Off cannot be combined with any other type.
            List<int> allorNoneNotificationTriggerTypes = new List<int> { (int)NotificationTriggerType.All, (int)NotificationTriggerType.Off };
            var item = NotificationTriggerTypes.FirstOrDefault(i => i.TypeId == selectableItemDisplayModel.TypeId);

            if (item == null) return;
            // Deselecting never changes other items, so the user can end up with nothing selected.
            // UpdateTypesAsync handles that case.
            item.IsSelected = !item.IsSelected;
            if (item.IsSelected)
            {
                List<SelectableItemDisplayModel> otherSelectedTypes;
                // Example: selecting All while WhereResponded and AtMentionsOnly are selected
                // clears both. Selecting WhereResponded while All and AtMentionsOnly are selected
                // clears only All.
                if (allorNoneNotificationTriggerTypes.Contains(item.TypeId))
                {
                    otherSelectedTypes = NotificationTriggerTypes.Where(x => x.TypeId != item.TypeId && x.IsSelected).ToList();
                }
                else
                {
                    otherSelectedTypes = NotificationTriggerTypes.Where(x => allorNoneNotificationTriggerTypes.Contains(x.TypeId) && x.IsSelected).ToList();
                }

                otherSelectedTypes.ForEach(y => y.IsSelected = false);
            }

            await Task.CompletedTask;
        }

        private async Task UpdateTypesAsync()
        {
            var titleKey = GetTranslation("Default_Error_Title");
            var bodyKey = GetTranslation("Default_Error_Body");
            try
            {
                // Walks the ordered offered list rather than the display collection, so the result
                // keeps enum order and holds only types this user may choose.
                var selectedTypes =
                _allNotificationTriggerTypesForUserType.Where(nt => NotificationTriggerTypes.Any(x => (int)nt == x.TypeId && x.IsSelected))
                                                                                                        .ToList();
                // An empty selection is sent as Off, so the service still receives one type once
                // ReceiveData has run.
                if (!selectedTypes.Any())
                    selectedTypes = _allNotificationTriggerTypesForUserType.Where(nt => nt == NotificationTriggerType.Off).ToList();

                var successfullyUpdatedSetting = await _settingsService.UpdateNotificationTriggerType(selectedTypes, _pushNotificationSettings);

                // On a false result the page stays open with a generic error, and nothing is sent
                // back to the previous page.
                if (!successfullyUpdatedSetting)
                {
                    await DisplayMessage(titleKey, bodyKey);
                    return;
                }
                // The data is sent before popping, so the notification settings page model holds
                // the new list by the time it shows again.
                NavigationHelper.SendDataToModel<ITypesSettingsPageViewModel, INotificationSettingsPageViewModel>(selectedTypes);
                await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception ex)
            {
                // A failure from the service or from navigation is logged and then shown with the
                // same generic error. The page stays open.
                LogException(ex);
                await DisplayMessage(titleKey, bodyKey);
            }
        }

        /// <summary>
        /// The explicit interface member reads and writes the base IsBusy, so both views of the
        /// flag stay in step.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }
    }
}
