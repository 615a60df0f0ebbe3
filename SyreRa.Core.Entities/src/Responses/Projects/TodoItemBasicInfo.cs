using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class TodoItemBasicInfo
    {
        public string Name { get; set; }

        public int ToDoItemId { get; set; }

        public ToDoItemType ToDoItemType { get; set; }
    }
}
