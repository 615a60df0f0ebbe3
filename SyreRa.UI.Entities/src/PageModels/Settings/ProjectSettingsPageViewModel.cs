/*
 * Presents the project groups handed over by the notification settings page as a selectable list
 * and reports the user's pick back. ReceiveData rebuilds both the raw list and its display models,
 * prepending synthetic None (id 0) and All (id 1) entries, and selects the incoming group by id or
 * falls back to All. UpdateGroupAsync maps the tapped item back to its group by id, saves it
 * through the settings service, sends it to the notification page and pops this page. Loading
 * fetches nothing, because all data arrives through ReceiveData.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.UI.Entities.Commands;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.DataTransfer.Settings;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.Settings
{
    public class ProjectSettingsPageViewModel : NavigatingViewModel, IProjectSettingsPageViewModel
    {
        /// <summary>
        /// The raw groups are kept beside the display list so a selection can be mapped from TypeId
        /// back to the full group.
        /// </summary>
        private readonly List<ProjectGroup> _projectGroups;
        private readonly ISettingsService _settingsService;

        public ProjectSettingsPageViewModel(ISettingsService settingsService, INavigationHelper navigationHelper)
            : base(null, null, null, navigationHelper)
        {
            _projectGroups = new List<ProjectGroup>();
            _settingsService = settingsService;
            ProjectGroups = new ObservableRangeCollection<SelectableItemDisplayModel>();

            Load = BaseCommand.FromTask(async o => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async o => await RetryAsync());
            UpdateGroup = BaseCommand.FromTask(async o => await UpdateGroupAsync((SelectableItemDisplayModel)o));
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> ProjectGroups { get; }

        public ICommand UpdateGroup { get; }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Any other payload is ignored, and the current list is left unchanged.
            if (!(dataToReceive is ProjectSettingsDataTransfer transfer)) return;

            _projectGroups.Clear();
            _projectGroups.AddRange(new List<ProjectGroup>
            {
                new ProjectGroup
                {
                    ProjectGroupName = "None",
                    ContractorProjectGroupId = 0
                },
                new ProjectGroup
                {
                    ProjectGroupName = "All",
                    ContractorProjectGroupId = 1
                }
            });

            // Transferred groups follow the two synthetic entries. Lookups by id take the first
            // match, so None and All take precedence over any transferred group that has id 0 or
            // 1.
            _projectGroups.AddRange(transfer.ProjectGroups);
            ProjectGroups.Clear();
            ProjectGroups.AddRange(
                _projectGroups.Select(ConvertToDisplayModel), NotifyCollectionChangedAction.Add);

            // Example: a null SelectedGroup makes the comparison false for every item, so group is
            // null and All is selected; an id of 0 selects None.
            var group = ProjectGroups.FirstOrDefault(p => p.TypeId == transfer.SelectedGroup?.ContractorProjectGroupId);
            if (group.IsNull())
            {
                // The All entry is always present, because it is added to the list built above.
                ProjectGroups.First(p => p.Description == "All").IsSelected = true;
            }
            else
            {
                group.IsSelected = true;
            }
        }

        protected override Task ClearModelData()
        {
            _projectGroups.Clear();
            ProjectGroups.Clear();

            return Task.CompletedTask;
        }

        private static SelectableItemDisplayModel ConvertToDisplayModel(ProjectGroup group)
        {
            var result = new SelectableItemDisplayModel
            {
                Description = group.ProjectGroupName,
                GroupName = "",
                TypeId = group.ContractorProjectGroupId,
            };

            return result;
        }

        /// <summary>
        /// Marks the page as loaded immediately, because its data comes through ReceiveData rather
        /// than a fetch.
        /// </summary>
        private async Task LoadDataAsync()
        {
            LoadCompleted = true;
            IsBusy = false;
            ShowErrorScreen = false;

            await Task.CompletedTask;
        }

        private async Task RetryAsync()
        {
            await Task.CompletedTask;
        }

        private async Task UpdateGroupAsync(SelectableItemDisplayModel selectableItemDisplayModel)
        {
            try
            {
                // A TypeId that matches no group returns without saving or navigating. Exceptions
                // from the save or the navigation are logged in the catch below.
                var group = _projectGroups.FirstOrDefault(p => p.ContractorProjectGroupId == selectableItemDisplayModel.TypeId);
                if (group.IsNull()) return;

                await _settingsService.UpdatePushNotificationProjectGroup(group);
                // NotificationSettingsPageViewModel receives ProjectGroup through its ReceiveData.
                NavigationHelper.SendDataToModel<IProjectSettingsPageViewModel, INotificationSettingsPageViewModel>(group);
                await NavigationHelper.PopAsync(Navigation, false);
            }
            catch (System.Exception ex)
            {
                LogException(ex, null);
            }
        }
    }
}
