/*
 * Lists selection ids within a project that are to be checked for attached files or comments.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections
{
    public class CheckAttachedSelectionFilesOrCommentsDTO : ProjectBaseRequest
    {
        public List<int> SelectionIdList { get; set; }
    }
}
