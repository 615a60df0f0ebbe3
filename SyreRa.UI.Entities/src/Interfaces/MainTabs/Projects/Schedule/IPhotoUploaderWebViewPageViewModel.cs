/*
 * Keyed by a settable ProjectId, it exposes a get-only PhotoUploaderPageUrl and ValidationToken
 * and a NavigateBack command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IPhotoUploaderWebViewPageViewModel : INavigatingViewModel
    {
        int ProjectId { get; set; }
        string PhotoUploaderPageUrl { get; }

        ICommand NavigateBack { get; }
        string ValidationToken { get; }
    }
}
