/*
 * Declares two commands only, LabelSelected and NavigateToAttachPhotos.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared
{
    public interface INewMediaLabelsPageViewModel : INavigatingViewModel
    {
        ICommand LabelSelected { get; }
        ICommand NavigateToAttachPhotos { get; }
    }
}
