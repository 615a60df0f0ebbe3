/*
 * Serves a searchable specs and selections page. It binds accordion branch items, with title texts
 * and a command to open selection details.
 */
using SyreRa.Components.Accordion;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface ISpecAndSelectionsPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }

        ICommand NavigateToSelectionDetails { get; }

        ObservableRangeCollection<AccordionItemBranchDisplayModel> AccordionItems { get; set; }
    }
}
