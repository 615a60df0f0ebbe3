/*
 * Supplies the time clock pickers with four lists of selectable items, for activities, employees,
 * entry types and projects. It also carries the project, activity and entry type chosen last time,
 * which can preselect a choice.
 */
using System.Collections.Generic;
using SyreRa.Components.DisplayModels;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock
{
    public class TimeClockSelectablesDataTransfer
    {
        public List<SelectableItemDisplayModel> AvailableActivities { get; set; }

        public List<SelectableItemDisplayModel> AvailableEmployees { get; set; }

        public List<SelectableItemDisplayModel> AvailableEntryTypes { get; set; }

        public List<SelectableItemDisplayModel> AvailableProjects { get; set; }

        public SelectableItemDisplayModel LastSelectedProject { get; set; }

        public SelectableItemDisplayModel LastSelectedActivity { get; set; }

        public SelectableItemDisplayModel LastSelectedEntryType { get; set; }
    }
}
