/*
 * Contract for the newer project info page. It holds title and subtitle, address lines, a
 * Xamarin.Forms.Maps MapSpan target with custom pins, milestones with progress flags, and the
 * clear-updates user with its show flag. It also exposes the current user type and commands for
 * item selection and opening a map app.
 */
using System.Windows.Input;
using Xamarin.Forms.Maps;
using SyreRa.Components.DisplayModels;
using SyreRa.UI.Entities.DisplayModels.Projects;
using MvvmHelpers;
using System.Collections.ObjectModel;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects
{
    public interface INewProjectInfoPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }
        bool HasProjectLocation { get; set; }
        bool ShouldShowClearUpdatesUserInfo { get; set; }
        bool IsProgressSectionVisible { get; set; }
        bool IsFullProgressVisible { get; set; }
        ObservableCollection<ProjectMilestoneDisplayModel> ProjectMilestones { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        ICommand ItemSelected { get; }
        ICommand NavigateToMapApp { get; }
        /// <summary>
        /// MoveMapTo is settable, so a new MapSpan can be assigned. Pins is get-only, so its
        /// contents change in place and the collection is never reassigned through this interface.
        /// </summary>
        MapSpan MoveMapTo { get; set; }
        ObservableRangeCollection<CustomPinDisplayModel> Pins { get; }
        ProjectUserInfo ClearUpdatesUserInfo { get; set; }
        UserType CurrentUserType { get; }
    }
}
