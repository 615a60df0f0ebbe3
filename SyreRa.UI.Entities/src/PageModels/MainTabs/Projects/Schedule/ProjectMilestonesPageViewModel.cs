/*
 * Shows a project's milestones, which arrive ready-made through TransferredData and are not
 * fetched here. The setter keeps the list and records the milestones document id for the current
 * project. Load then copies the kept list into the observable collection and adds offline or
 * maintenance banners based on the app status helper. ClearModelData only empties the collection,
 * so a later Load fills it again from the kept list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Projects;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
	public class ProjectMilestonesPageViewModel : NavigatingViewModel, IProjectMilestonesPageViewModel
	{
		/// <summary>
		/// Holds the last list received through TransferredData; Load copies from this field, so
		/// the data must be transferred before Load runs.
		/// </summary>
		private List<ProjectMilestoneDisplayModel> _mileStones;
		private readonly ICurrentProjectHelper _currentProjectHelper;
		private readonly IAppStatusHelper _appStatusHelper;

		public ProjectMilestonesPageViewModel(IAppStatusHelper appStatusHelper,
			ICurrentProjectHelper currentProjectHelper) : base(null, null, null, null)
		{
			_currentProjectHelper = currentProjectHelper;
			Load = BaseCommand.FromTask(async () => await LoadDataAsync());
			ProjectMileStones = new ObservableRangeCollection<ProjectMilestoneDisplayModel>();
			LocalStorageDocuments = new List<string> {string.Empty};
			_appStatusHelper = appStatusHelper;
		}

		public override object TransferredData
		{
			set
			{
				// A null value also fails this type test, so it shows the error as well.
				if (!(value is List<ProjectMilestoneDisplayModel>))
					ShowErrorMessage("Please check your connection or try again later.");
				else
				{
					_mileStones = (List<ProjectMilestoneDisplayModel>) value;
					// Replaces the placeholder list set in the constructor with the milestones
					// document id for the current project.
					LocalStorageDocuments = new List<string>
					{
						ProjectServiceRepoConstants.GetProjectMilestonesDocumentId(_currentProjectHelper.ProjectId)
					};
				}
			}
		}

		public ObservableRangeCollection<ProjectMilestoneDisplayModel> ProjectMileStones { get; set; }

		protected override Task ClearModelData()
		{
			ProjectMileStones.Clear();
			return Task.CompletedTask;
		}

		private async Task LoadDataAsync()
		{
			try
			{
				IsBusy = true;
				LoadCompleted = false;
				// Replaces the whole contents of the collection in one call instead of adding
				// items one by one.
				ProjectMileStones.ReplaceRange(_mileStones);
				if (_appStatusHelper.IsOffline)
				{
					HandleBannerProperties(BannerType.OfflineWithData);
				}
	
				// The two checks run independently, so when both hold, the maintenance banner is
				// applied after the offline one.
				if (_appStatusHelper.IsSiteUnderMaintenance)
				{
					HandleBannerProperties(BannerType.SiteUnderMaintenance);
				}
				ShowErrorScreen = false;
				LoadCompleted = true;
			}
			catch (Exception)
			{
				// Any failure during the copy or banner setup shows the error and leaves
				// LoadCompleted false.
				ShowErrorMessage("Please check your connection or try again later.");
			}
			finally
			{
				IsBusy = false;
			}

			// Nothing above is awaited; this line only keeps the method async so it can back the
			// Task-based command.
			await Task.CompletedTask;
		}
	}
}
