/*
 * Web view contract for project info: a settable project id, a read-only page URL and validation
 * token, and a back-navigation command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface IProjectInfoPageViewModel : INavigatingViewModel
    {
        int ProjectId { get; set; }
        string ProjectInfoPageUrl { get; }
        ICommand NavigateBack { get; }
        string ValidationToken { get; }
    }
}
