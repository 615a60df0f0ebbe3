/*
 * Exposes a settable page title and a replaceable list of two-row event history items.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface IEventHistoryPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        ObservableRangeCollection<DefaultTwoRowDisplayModel> EventHistoryDisplayList { get; set; }
    }
}
