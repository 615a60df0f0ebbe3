/*
 * Contract for the financials landing page: title and subtitle, a replaceable list of
 * CustomTabViewModel tabs, a landscape flag, and a settable command to leave when financials
 * permission is denied.
 */
using System.Windows.Input;
using SyreRa.UI.Entities.ViewModels;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials
{
    public interface IProjectFinancialsLandingPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }
        ICommand PopOutWhenViewFinancialsPermissionDenied { get; set; }
        ObservableRangeCollection<CustomTabViewModel> TabsList { get; set; }
        bool IsLandscapeMode { get; set; }
    }
}
