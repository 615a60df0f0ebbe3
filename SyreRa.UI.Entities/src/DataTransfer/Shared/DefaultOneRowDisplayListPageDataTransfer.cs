/*
 * Configures a generic one-row list page through delegates. A service call takes an int and
 * returns an untyped result, and a converter turns that result into selectable items. A search
 * delegate takes the result and a text, and a callback receives an int and the chosen object.
 * Because the result is typed as object, each delegate must agree on the real type.
 */
using System;
using System.Collections.Generic;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.Enums.Shared;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.DataTransfer.Shared
{
    public class DefaultOneRowDisplayListPageDataTransfer
    {
        public Func<int, Task<object>> ServiceCallMethod { get; set; }

        public Func<object, IEnumerable<SelectableItemDisplayModel>> DisplayModelConversionMethod { get; set; }

        public Func<object, string, object> SearchMethod { get; set; }

        public Action<int, object> GetSelectedItemMethod { get; set; }

        public bool ShouldPopOutAfterSelect { get; set; }

        /// <summary>
        /// Title and currency symbol default to empty strings rather than null, search is off, and
        /// the page type is Default unless the caller sets them.
        /// </summary>
        public string PageTitle { get; set; } = string.Empty;

        public string ProjectCurrencySymbol { get; set; } = string.Empty;

        public DefaultOneRowListPageType PageType { get; set; } = DefaultOneRowListPageType.Default;

        public bool IsSearchEnabled { get; set; } = false;
    }
}
