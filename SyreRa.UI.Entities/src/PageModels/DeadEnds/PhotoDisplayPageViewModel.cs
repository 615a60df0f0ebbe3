/*
 * Shows a photo in a web view from a URL passed in through TransferredData and supplies the user's
 * validation token from UserData. Load reads the token only while it is blank, and Retry always
 * re-reads it; both then show or hide the error. JSON messages from the page's JavaScript switch
 * IsOnVRMode on "enteringVrView" or off on "show360Photo". Any other message, including one that
 * fails to parse, pops the page and clears the token. ClearModelData resets the token, the URL and
 * the VR flag.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
    public class PhotoDisplayPageViewModel : NavigatingViewModel, IPhotoDisplayPageViewModel
	{
		private string _validationToken;
		private string _photoUrl;

		public PhotoDisplayPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromTask(async () => await LoadDataAsync());

			Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());

			HandleNavigation = BaseCommand.FromTask(async (objectFromJavascript) => await HandleNavigationAsync(objectFromJavascript));
		}

		public string ValidationToken 
		{ 
			get => _validationToken; 
			set
			{
				_validationToken = value;
				OnPropertyChanged(nameof(ValidationToken));
			}
		}

		public string PhotoUrl 
		{ 
			get => _photoUrl; 
			set
			{
				_photoUrl = value;
				OnPropertyChanged(nameof(PhotoUrl));
			}
		}

		/// <summary>
		/// A plain auto-property that raises no property-changed notification, so bindings are not
		/// told when it changes.
		/// </summary>
		public bool IsOnVRMode { get; set; }

		public ICommand HandleNavigation { get; }

		protected override Task ClearModelData() => ResetUIAsync();

        public override object TransferredData
        {
            set
            {
                if (value is string == false)
                {
                    return;
                }
                PhotoUrl = (string)value;
            }
        }

		private async Task LoadDataAsync()
		{
			// A token already set means the page is loaded, so Load does nothing until the token
			// is cleared.
			if (!ValidationToken.IsBlank())
				return;

			ValidationToken = UserData.ValidationToken;

			await SetPageErrorState();

			await Task.CompletedTask;
		}

		private async Task RetryLoadDataAsync()
		{
			ValidationToken = UserData.ValidationToken;

			await SetPageErrorState();

			await Task.CompletedTask;
		}

		/// <summary>
		/// A blank token shows the error message; ShowErrorScreen is set here only on success.
		/// </summary>
		private async Task SetPageErrorState()
		{
			if (ValidationToken.IsBlank())
			{
				ShowErrorMessage("Please check your connection or try again later.");
			}
			else
			{
				ShowErrorScreen = false;
			}

			await Task.CompletedTask;
		}

		private async Task HandleNavigationAsync(object objectFromJavascript)
		{
			await Task.Delay(0);

			string eventValue = string.Empty;

			bool isEventParsed = false;

			try
			{
				var deserializedStringFromWebView = JsonConvert.DeserializeObject< Dictionary<string, string>>(objectFromJavascript.ToString());

				isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
			}
			catch (Exception) { }
			finally
			{
				// The message {"Event":"enteringVrView"} sets VR mode and keeps the page open;
				// "show360Photo" clears it.
				if (isEventParsed && eventValue.Equals("enteringVrView"))
				{
					IsOnVRMode = true;
				}
				else if (isEventParsed && eventValue.Equals("show360Photo"))
				{
					IsOnVRMode = false;
				}
				else
				{
					// Reached for parse failures, a missing Event key and any other event name,
					// and each of them closes the page.
					await NavigationHelper.PopAsync(Navigation, false);
					ValidationToken = null;
				}

				await Task.CompletedTask;
			}
		}

		/// <summary>
		/// Clears all three display values so a reused instance starts with no photo, no token and
		/// VR mode off.
		/// </summary>
		private async Task ResetUIAsync()
		{
			ValidationToken = null;
			PhotoUrl = string.Empty;
			IsOnVRMode = false;
			await Task.CompletedTask;
		}
	}
}
