/*
 * Web view contract for job logs: a settable project id, a read-only URL and validation token, a
 * navigation-handling command, and a retry command that can be reassigned.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.JobLogs
{
    public interface IJobLogListPageViewModel : INavigatingViewModel
    {
        string JobLogListPageUrl { get; }
        ICommand HandleNavigation { get; }
        int ProjectId { get; set; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
