/*
 * Task row built on the three-row default display model, adding task id, state, type and project
 * id. Each setter goes through the base SetProperty with a ref to its backing field, unlike the
 * models here that call OnPropertyChanged directly.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Tasks;

namespace SyreRa.UI.Entities.DisplayModels.Tasks
{
    public class TaskItemDisplayModel : DefaultThreeRowDisplayModel
    {
        private int _taskId;
        private TaskItemState _taskItemState;
        private ItemType _taskItemType;
        private int _projectId;


        public int TaskId
        {
            get => _taskId;
            set => SetProperty(ref _taskId, value);
        }
        public TaskItemState TaskItemState
        {
            get => _taskItemState;
            set => SetProperty(ref _taskItemState, value);
        }
        public ItemType TaskItemType
        {
            get => _taskItemType;
            set => SetProperty(ref _taskItemType, value);
        }
        public int ProjectId
        {
            get => _projectId;
            set => SetProperty(ref _projectId, value);
        }

    }
}
