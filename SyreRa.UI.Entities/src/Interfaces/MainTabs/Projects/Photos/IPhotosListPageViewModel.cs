/*
 * Web view contract for photos: a settable project id, a read-only URL and validation token, a
 * navigation-handling command, and a retry command that can be reassigned.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos
{
    public interface IPhotosListPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }
        string PhotosListPageUrl { get; }
        int ProjectId { get; set; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}
