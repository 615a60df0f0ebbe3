/*
 * Holds a project id and a selected task id as public fields rather than properties.
 */
using SyreRa.Core.Entities.Responses.Projects;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule
{
    public class MoveScheduleTaskSequenceDataTransfer
    {
        public int ProjectId;

        public int SelectedTaskId;
    }
}
