/*
 * Exposes a photo URL and validation token for display, a navigation command and a settable
 * VR-mode flag.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface IPhotoDisplayPageViewModel : INavigatingViewModel
    {
        ICommand HandleNavigation { get; }

        string PhotoUrl { get; }
        string ValidationToken { get; }

        bool IsOnVRMode { get; set; }
    }
}
