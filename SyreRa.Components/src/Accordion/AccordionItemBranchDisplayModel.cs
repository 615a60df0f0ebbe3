/*
 * Plain data holder for one accordion branch and its leaves.
 */
using System.Collections.Generic;

namespace SyreRa.Components.Accordion;

public class AccordionItemBranchDisplayModel
{
    public int ItemId { get; set; }
    public string HeaderText { get; set; }
    public bool IsExpanded { get; set; }
    /// <summary>
    /// Starts null until a caller assigns a list.
    /// </summary>
    public List<AccordionLeafDisplayModel> Leaves { get; set; }
}
