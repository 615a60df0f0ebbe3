/*
 * Holds the list of project groups and the one currently selected.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.UI.Entities.DataTransfer.Settings
{
    public class ProjectSettingsDataTransfer
    {
        public List<ProjectGroup> ProjectGroups { get; set; }

        public ProjectGroup SelectedGroup { get; set; }
    }
}
