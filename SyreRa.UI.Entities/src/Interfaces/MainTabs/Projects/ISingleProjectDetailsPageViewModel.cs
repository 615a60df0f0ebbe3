/*
 * Web view contract for single project details: a read-only URL and validation token, plus custom
 * and retry commands.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface ISingleProjectDetailsPageViewModel : INavigatingViewModel
    {
        string SingleProjectDetailsPageUrl { get; }
        ICommand CustomCommand { get; }
        ICommand RetryLoadData { get; }
        string ValidationToken { get; }
    }
}
