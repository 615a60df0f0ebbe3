/*
 * Web view contract for messages: a settable project id, a read-only URL and validation token,
 * back navigation, and a retry command that can be reassigned.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Messages
{
    public interface IMessageListPageViewModel : INavigatingViewModel
    {
        string MessageListPageUrl { get; }
        ICommand NavigateBack { get; }
        int ProjectId { get; set; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
