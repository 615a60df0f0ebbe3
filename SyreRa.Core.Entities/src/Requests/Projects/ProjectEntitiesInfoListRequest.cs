/*
 * Asks for info on a project's entities of the listed item types; the list is null unless
 * assigned.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectEntitiesInfoListRequest : BaseRequest
    {
        public int ProjectId { get; set; }
        public List<ItemType> ItemTypeList { get; set; }
    }
}
