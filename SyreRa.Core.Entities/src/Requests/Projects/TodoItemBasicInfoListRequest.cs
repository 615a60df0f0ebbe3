/*
 * Lists basic info on a project's to-do items, filtered by status and by item type; both lists are
 * null unless assigned.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class TodoItemBasicInfoListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public List<ToDoStatus> ToDoItemStatusList { get; set; }
        public List<ToDoItemType> ToDoItemTypeList { get; set; }
    }
}
