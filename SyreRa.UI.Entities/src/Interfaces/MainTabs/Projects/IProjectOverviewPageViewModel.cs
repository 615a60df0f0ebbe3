/*
 * Contract for the project overview. It holds read-only ProjectBasicInfo, menu items and a client
 * flag, a settable cover photo Uri with its visibility flag, and flags that choose between the
 * no-projects view and the menu view. Its commands refresh data and open a project feature.
 */
using System;
using System.Windows.Input;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.DisplayModels.Menus;
using MvvmHelpers;
using SyreRa.Core.Entities.Requests.Projects;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface IProjectOverviewPageViewModel : INavigatingViewModel
    {
        bool IsProjectCoverPhotoVisible { get; set; }
        ICommand NavigateToProjectFeature { get; }
        ObservableRangeCollection<MenuItemModel> MenuItems { get; }
        ProjectBasicInfo ProjectBasicInfo { get; }
        Uri ProjectCoverPhotoUri { get; set; }
        ICommand RefreshProjectData { get; }
        bool UserIsClient { get; }
        bool ShowNoProjectsView { get; set; }
        bool ShowMenuItemsView { get; set; }
    }
}
