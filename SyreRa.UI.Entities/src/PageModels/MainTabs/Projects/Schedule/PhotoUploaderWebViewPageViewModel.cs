/*
 * Builds the address of a web page for uploading a photo to one project task, and gives the view
 * the user's validation token. TransferredData stores the project and task ids.
 * PhotoUploaderPageUrl puts those ids into a relative upload path, adds the base URI and "mobile/"
 * in front, URL-encodes the result and appends it to the web-view base URI. Load reads the token
 * from user data only when none is held, while Retry always reads it again. Navigating back pops
 * the page and clears the token, so the next Load fetches it again.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule
{
	public class PhotoUploaderWebViewPageViewModel : NavigatingViewModel, IPhotoUploaderWebViewPageViewModel
	{
		/// <summary>
		/// Backs ValidationToken; a blank value is what lets Load read the token again from user
		/// data.
		/// </summary>
		private string _authenticationToken;
		private int _projectId;
		private int _taskId;

		public PhotoUploaderWebViewPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
			IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
			: base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromAction(g => LoadDataInternal());
			Retry = BaseCommand.FromAction(g => RetryLoadDataInternal());
		}

		public override object TransferredData
		{
			set
			{
				// Any other payload type is ignored, so the ids from the previous transfer stay in
				// place.
				var taskItemDetailDataTransfer = value as TaskItemDetailDataTransfer;

				if (taskItemDetailDataTransfer == null) return;

				_projectId = taskItemDetailDataTransfer.ProjectId;
				_taskId = taskItemDetailDataTransfer.TaskId;
			}
		}

		public string PhotoUploaderPageUrl
		{
			get
			{
				// Invariant culture formats the ids as plain digits, e.g. project 42 and task 7
				// give "shared/uploadphoto.aspx?projectOID=42&pid=7".
				var relativeUrlToDisplay = string.Format(CultureInfo.InvariantCulture,
					"shared/uploadphoto.aspx?projectOID={0}&pid={1}", _projectId, _taskId);

				// The whole inner URL, with its own query string, is encoded as one piece, so its
				// '?', '&' and '=' travel as part of a single value after the web-view base URI
				// and do not split into separate parameters.
				var photoUploaderPageUrl = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
				                           WebUtility.UrlEncode(
					                           ClientConstants.SyreRaBaseUri.AbsoluteUri +
					                           "mobile/" + relativeUrlToDisplay + "&fromScheduleDetailPage=true");

				return photoUploaderPageUrl;
			}
		}

		public ICommand NavigateBack => BaseCommand.FromTask(async () => await NavigateBackAsync());

		public int ProjectId { get; set; }

		public ICommand RetryLoadData { get; set; }

		public string ValidationToken
		{
			get => _authenticationToken;
			set
			{
				_authenticationToken = value;
				OnPropertyChanged();
			}
		}

		protected override Task ClearModelData()
		{
			ProjectId = -9999;
			ValidationToken = null;

			return Task.CompletedTask;
		}

		private void LoadDataInternal()
		{
			// Returns early when a token is already held, so repeated Load calls keep the current
			// token and raise no error.
			if (!ValidationToken.IsBlank()) return;

			ValidationToken = UserData.ValidationToken;
			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			// Set in both outcomes, so the page counts as loaded even when it shows the error.
			LoadCompleted = true;
		}

		private async Task NavigateBackAsync()
		{
			await NavigationHelper.PopAsync<IPhotoUploaderWebViewPageViewModel>(Navigation);
			// Clearing the token after the pop makes the next Load read it again instead of
			// returning early.
			ValidationToken = null;
		}

		private void RetryLoadDataInternal()
		{
			// Unlike Load, this always overwrites the held token with the current user-data value.
			ValidationToken = UserData.ValidationToken;
			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}
	}
}
