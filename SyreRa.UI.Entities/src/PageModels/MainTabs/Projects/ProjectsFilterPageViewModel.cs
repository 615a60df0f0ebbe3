/*
 * Holds the project filter screen's state: a fixed list of selectable project phases and a fetched
 * list of project groups, shown as two headed sections. The Load command fills or re-syncs the
 * phase items from the saved status filters, may fetch the groups from the project service, and
 * then rebuilds the grouped collection the view binds to. Each tap goes through the AdjustFilters
 * command. It keeps at least one phase selected and at most one group. It then writes the choice
 * back to preferences and tells the projects and communications view models to update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects {
    public sealed class ProjectsFilterPageViewModel : NavigatingViewModel, IProjectsFilterPageViewModel, INavigatingViewModel {
        public ProjectsFilterPageViewModel(IProjectClientService projectService,
                                           IPreferencesHelper preferencesHelper,
                                           IAnalyticsService analyticsService,
                                           IMessageDialogService dialogService,
                                           IUserDataHelper userDataHelper,
                                           INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper) {
            _preferencesHelper = preferencesHelper;
            _projectService = projectService;

            // These lists persist for the view model's lifetime and are reused on each load, so
            // reloading updates selection in place instead of creating duplicate items.
            _groups = new List<SelectableItemDisplayModel>();
            _phases = new List<SelectableItemDisplayModel>();

            // The command parameter is cast directly, so it must be the tapped
            // SelectableItemDisplayModel or the cast throws inside the async handler.
            AdjustFilters = new Command(async (m) => await FilterSelectedAsync((SelectableItemDisplayModel)m));

            FilterGroups = new ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>>();

            // Set up front so the screen counts as loaded before the first Load call.
            // LoadDataAsync sets it again in its finally block.
            LoadCompleted = true;
            Load          = new Command(async () => await LoadDataAsync());
        }
        #region Inherited

        public override object TransferredData {
            // Incoming navigation data is ignored; the screen reads its state from preferences
            // instead.
            set {
                // Unused.
            }
        }

        #endregion

        #region Accessors

        public System.Windows.Input.ICommand AdjustFilters { get; }

        public ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> FilterGroups { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Empties only the bound collection. The backing phase and group lists survive, so the
        /// next load reuses their items.
        /// </summary>
        protected override Task ClearModelData() {
            FilterGroups.Clear();

            return Task.CompletedTask;
        }

        private async Task FilterSelectedAsync(SelectableItemDisplayModel model) {
            // Captured before any change, because the groups branch clears every selection before
            // applying the new one.
            bool existing = model.IsSelected;

            if (model.GroupName == _phasesHeader) {
                // Never allow ALL phases to be deselected!
                if (FilterGroups.FirstOrDefault(g => g.Key == model.GroupName)?.Items.Where(g => g.TypeId != model.TypeId).All(g => !g.IsSelected) != false) {
                    string title   = GetTranslation("Default_Error_Title"),
                           content = GetTranslation("AtLeastOnePhase");

                    await DisplayMessage(title, content);

                    return;
                }

                // Phases are multi-select: the tapped phase simply flips.
                model.IsSelected = !model.IsSelected;
            }

            if (model.GroupName == _groupsHeader) {
                Grouping<string, SelectableItemDisplayModel> selectedGroup = FilterGroups.FirstOrDefault(g => g.Key == model.GroupName);

                if (selectedGroup.IsNull()) {
                    return;
                }

                // Groups are single-select but may end up empty. If group 7 is selected and tapped
                // again, all are cleared and 7 gets !true, so no group is selected. Tapping group
                // 9 instead leaves only 9 selected.
                selectedGroup.Items.ForEach(i => i.IsSelected = false);

                selectedGroup.Items.First(i => i.TypeId == model.TypeId).IsSelected = !existing;
            }

            // Send data to Projects Page and Communications Page.
            var statuses  = FilterGroups.SelectMany(g => g.Items).Where(i => i.IsSelected).ToList();

            // A phase item's TypeId is the numeric ProjectStatus it was built from in
            // LoadDataAsync, so the cast restores the enum.
            _preferencesHelper.ProjectStatusFilters = statuses.Where(m => m.GroupName == _phasesHeader).Select(m => (ProjectStatus)m.TypeId).ToList();
            // 0 is stored when no group is selected. SetupScreenDisplayValues writes the same
            // value when the saved id no longer matches a group.
            _preferencesHelper.ProjectGroupFilter   = statuses.FirstOrDefault(m => m.GroupName == _groupsHeader)?.TypeId ?? 0;

            // Both screens are notified after preferences are written, so they can read the new
            // filters.
            NavigationHelper.SendDataToModel<IProjectsFilterPageViewModel, IProjectsPageViewModel>("UpdateProjects");
            NavigationHelper.SendDataToModel<IProjectsFilterPageViewModel, ICommunicationsPageViewModel>("UpdateCommunications");

            await Task.CompletedTask;
        }

        private async Task LoadDataAsync() {
            try {
                // Determine existing filters from "Preferences".
                List<ProjectStatus> existingPhases = _preferencesHelper.ProjectStatusFilters;

                // Setup stages.
                foreach (var phase in PhaseConstants.PhasesList) {
                    // Check if it is already in the list.
                    if (_phases.Any()) {
                        var found = _phases.FirstOrDefault(p => p.TypeId == (int)phase);

                        if (found != null) {
                            found.IsSelected = existingPhases.Contains((ProjectStatus)found.TypeId);

                            continue;
                        }
                    }

                    _phases.Add(new SelectableItemDisplayModel {
                                                                   Description = GetTranslation(phase.ToString()),
                                                                   GroupName   = _phasesHeader,
                                                                   IsSelected  = existingPhases.Contains(phase),
                                                                   TypeId      = (int)phase
                                                               });
                }

                // Refresh data if needed.
                if (UserInfo.BelroVikUserType != default(UserType)) {
                    await SetupScreenDisplayValues();
                }
                else if (NeedsToRefresh(TimeSpan.FromMinutes(5))) {
                    IsBusy = true;

                    List<ProjectGroup> groups = await _projectService.GetProjectGroups();

                    // Set right after the fetch returns, so an empty result also counts as a
                    // refresh for the five-minute window.
                    LastRefreshTime = DateTime.UtcNow;

                    if (groups.IsEmpty()) {
                        await SetupScreenDisplayValues();

                        return;
                    }

                    foreach (ProjectGroup group in groups) {
                        // Check if it is already in the list.
                        if (_groups.Any() && _groups.Any(g => g.TypeId == group.ContractorProjectGroupId)) {
                            continue;
                        }

                        _groups.Add(new SelectableItemDisplayModel {
                                                                       Description = group.ProjectGroupName,
                                                                       GroupName   = _groupsHeader,
                                                                       IsSelected  = false,
                                                                       TypeId      = group.ContractorProjectGroupId
                                                                   });
                    }

                    await SetupScreenDisplayValues();
                }
            }
            catch (Exception e) {
                ErrorHappened(e);
            }
            finally {
                LoadCompleted = true;
                IsBusy        = false;
            }
        }

        private Task SetupScreenDisplayValues() {
            List<Grouping<string, SelectableItemDisplayModel>> groups = new List<Grouping<string, SelectableItemDisplayModel>>();

            if (_phases.HasItems()) {
                // Phases are added first, so they appear above groups.
                groups.Add(new Grouping<string, SelectableItemDisplayModel>(_phasesHeader, _phases));
            }

            if (_groups.HasItems()) {
                // Make sure only one item is selected.
                int selectedId       = _preferencesHelper.ProjectGroupFilter;
                bool selectedIdMatch = false;

                foreach (SelectableItemDisplayModel group in _groups) {
                    // This only sets the saved group to selected and never clears the others.
                    // Single selection relies on FilterSelectedAsync clearing them on each tap.
                    if (group.TypeId != selectedId) {
                        continue;
                    }

                    group.IsSelected = true;
                    selectedIdMatch = true;
                }

                // A saved id that matches no loaded group is reset to 0, so the stored filter
                // never points at a group the screen can't show.
                if (!selectedIdMatch)
                    _preferencesHelper.ProjectGroupFilter = 0;

                groups.Add(new Grouping<string, SelectableItemDisplayModel>(_groupsHeader, _groups));
            }

            // When both lists are empty, the bound collection keeps its previous contents rather
            // than being emptied.
            if (groups.HasItems())
                FilterGroups.ReplaceRange(groups);

            return Task.CompletedTask;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited IsBusy, so navigation
        /// code sees the same busy flag as the view.
        /// </summary>
        bool INavigatingViewModel.IsBusy {
            get { return IsBusy; }
            set { IsBusy = value; }
        }

        #endregion

        #region Local Variables

        private readonly List<SelectableItemDisplayModel>   _groups, _phases;
        private readonly IPreferencesHelper                 _preferencesHelper;
        private readonly IProjectClientService              _projectService;

        /// <summary>
        /// These translated headers are both the section titles and the keys that
        /// FilterSelectedAsync and the preference writes match against GroupName, so an item is
        /// found only if its GroupName was set from the same field.
        /// </summary>
        private readonly string _groupsHeader = GetTranslation("Groups", true);
        private readonly string _phasesHeader = GetTranslation("Phases", true);

        #endregion
    }
}
