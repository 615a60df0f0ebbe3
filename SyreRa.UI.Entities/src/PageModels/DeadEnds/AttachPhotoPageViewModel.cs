/*
 * Runs a web view page for photo upload, taking its upload URL from a string passed in through
 * TransferredData and its validation token from UserData when Load or Retry runs. Load reads the
 * token only while ValidationToken is blank, so it stays fixed until ClearModelData or a web view
 * message clears it. When the web view posts any message, the page tells the new-media-labels view
 * model true, pops itself without animation and clears the token, so the next Load reads a fresh
 * one.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
	public class AttachPhotoPageViewModel : NavigatingViewModel, IAttachPhotoPageViewModel
	{
		private string _authenticationToken;
		private string _uploadPhotosUrl;

		public ICommand HandleNavigation => BaseCommand.FromTask(async(dataFromWebView)=> await HandleNavigationAsync(dataFromWebView));

		public string ValidationToken
		{
			get => _authenticationToken;
			set
			{
				_authenticationToken = value;
				OnPropertyChanged(nameof(ValidationToken));
			}
		}

		public string UploadPhotosUrl
		{
			get => _uploadPhotosUrl; 
			set
			{
				_uploadPhotosUrl = value;
				OnPropertyChanged(nameof(UploadPhotosUrl));
			}
		}


		public override object TransferredData
		{
			set
			{
				// A value that is not a string is ignored, and the URL already set is kept.
				if (!(value is string url))
					return;

				UploadPhotosUrl = url;
			}
		}

		public AttachPhotoPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			// Both commands ignore their parameter; Retry differs from Load only in skipping the
			// already-have-a-token check.
			Load = BaseCommand.FromAction(g=> LoadDataInternal());
			Retry = BaseCommand.FromAction(g => RetryLoadDataInternal());
		}

        protected override Task ClearModelData()
        {
			ValidationToken = default;
			return Task.CompletedTask;
        }

        private void LoadDataInternal()
		{
			// A token already set means the page loaded before, so Load does nothing until the
			// token is cleared.
			if (!ValidationToken.IsBlank())
				return;

			ValidationToken = UserData.ValidationToken;

			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}

		/// <summary>
		/// Re-reads the token every time, even when one is already set, so a retry can replace a
		/// blank or stale value.
		/// </summary>
		private void RetryLoadDataInternal()
		{
			ValidationToken = UserData.ValidationToken;

			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}

		private async Task HandleNavigationAsync(object dataFromWebview)
		{
			await Task.Delay(0);

			string eventValue = string.Empty;
			string url = string.Empty;

			bool isEventParsed = false;
			bool isUrlParsed = false;

			try
			{
				// A null result or a JSON error drops to the empty catch, but the finally block
				// still runs.
				var deserializedStringFromWebView = JsonConvert.DeserializeObject< Dictionary<string, string>>(dataFromWebview.ToString());

				isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
				isUrlParsed = deserializedStringFromWebView.TryGetValue("Url", out url);
			}
			catch (Exception) { }
			finally
			{
				// The finally block runs whether or not the JSON parsed, so every message ends in
				// this send, pop and clear.
				NavigationHelper.SendDataToModel<IAttachPhotoPageViewModel, INewMediaLabelsPageViewModel>(true);
                await NavigationHelper.PopAsync(Navigation, false);
				// Cleared after the pop so that the next Load on this instance reads UserData
				// again.
				ValidationToken = null;
			}
		}
	}
}
