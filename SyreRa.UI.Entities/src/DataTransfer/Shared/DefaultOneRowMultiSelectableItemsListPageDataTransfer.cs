using System;
using System.Collections.Generic;
using System.Linq;
using SyreRa.Components.DisplayModels;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.DataTransfer.Shared
{
    public class DefaultOneRowMultiSelectableItemsListPageDataTransfer
    {
        public Func<int, Task<object>> ServiceCallMethod { get; set; }

        /// <summary>
        /// Null unless set by the caller.
        /// </summary>
        public List<int> SelectedItems { get; set; }

        public Func<object, List<int>, IEnumerable<SelectableItemDisplayModel>> DisplayModelConversionMethod { get; set; }

        public Action<List<int>, object> GetUpdatedSelectedItemsMethod { get; set; }

        public bool IsSearchEnabled { get; set; }

        public Func<object, string, object> SearchMethod { get; set; }

        /// <summary>
        /// Determines the page title in navigation bar. If left null, page title will be default text.
        /// </summary>
        public string PageTitle { get; set; }

        /// <summary>
        /// Determines the group for a selectable item. Used when constructing the SelectableItemDisplayModel to use in
        /// the Xamarin ListView. List MUST be ordered by the group name for headers to work properly.
        /// </summary>
        public Func<IEnumerable<SelectableItemDisplayModel>, IEnumerable<IGrouping<string, SelectableItemDisplayModel>>>
            CustomGroupingMethod { get; set; } =
                list => list.GroupBy(u => u.GroupName).OrderBy(x => x.Key);
    }
}
