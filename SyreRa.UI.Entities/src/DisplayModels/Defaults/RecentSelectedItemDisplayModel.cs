/*
 * Pairs a selected item's id with the date it was selected.
 */
using System;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class RecentSelectedItemDisplayModel
    {
        public int SelectedItemId { get; set; }

        public DateTime SelectedDate { get; set; }
    }
}
