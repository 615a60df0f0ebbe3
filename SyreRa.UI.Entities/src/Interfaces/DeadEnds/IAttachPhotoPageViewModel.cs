/*
 * Exposes a settable photo-upload URL, a validation token and a navigation command for a page view
 * model.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface IAttachPhotoPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }

        string ValidationToken { get; }
        string UploadPhotosUrl { get; set; }
    }
}
