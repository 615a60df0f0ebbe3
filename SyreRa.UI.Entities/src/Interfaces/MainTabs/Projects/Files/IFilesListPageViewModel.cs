/*
 * Web view contract for project files: a settable project id, a read-only URL and validation
 * token, back navigation, and a retry command that can be reassigned.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files
{
    public interface IFilesListPageViewModel : INavigatingViewModel
    {
        string FilesListPageUrl { get; }
        ICommand NavigateBack { get; }
        int ProjectId { get; set; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
