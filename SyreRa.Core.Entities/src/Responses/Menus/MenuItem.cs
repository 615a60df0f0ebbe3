/*
 * One menu entry with a name, an icon link, a MenuItemType and a web app link.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Menus
{
    public class MenuItem
	{
		public string IconUrl { get; set; }
		public MenuItemType MenuItemType { get; set; }
		public string Name { get; set; }
		public string WebAppUrl { get; set; }
	}
}
