/*
 * Contract for the newer photos list: get-only photo display models and title, and commands to
 * select a photo, attach photos and load more.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos
{
    public interface INewPhotosListPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<DefaultThreeRowDisplayModel> ProjectPhotos { get; }
        string Title { get; }
        ICommand PhotoSelected { get; }
        ICommand NavigateToAttachPhotos { get; }
        ICommand LoadMore { get; }
    }
}
