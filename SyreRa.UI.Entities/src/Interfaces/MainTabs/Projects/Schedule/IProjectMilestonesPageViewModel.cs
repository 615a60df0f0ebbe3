/*
 * A navigating view model with one settable, bindable list of project milestone display models.
 */
using SyreRa.UI.Entities.DisplayModels.Projects;
using MvvmHelpers;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IProjectMilestonesPageViewModel : INavigatingViewModel
	{
		ObservableRangeCollection<ProjectMilestoneDisplayModel> ProjectMileStones { get; set; }
	}
}
