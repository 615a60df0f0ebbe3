/*
 * A project's menu items plus its currency symbol, date format and financial structure.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects
{
    public class ProjectOverview
    {
        /// <summary>
        /// Read from and written to JSON as MenuItemDTOList.
        /// </summary>
        [JsonProperty("MenuItemDTOList")]
        public List<SyreRa.Core.Entities.Responses.Menus.MenuItem> MenuItems { get; set; }
        public int ProjectId { get; set; }

        public string ProjectCurrencySymbol { get; set; }

        public DateFormat ProjectDateFormat { get; set; }

        public ProjectFinancialStructure FinancialStructure{ get; set; }
    }
}
