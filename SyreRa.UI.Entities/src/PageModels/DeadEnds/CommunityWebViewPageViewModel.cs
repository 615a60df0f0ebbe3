/*
 * Shows a community web page whose path under the base URI's "mobile/" segment arrives through
 * TransferredData, together with the user's validation token and a translated close-button label.
 * Load and Retry share LoadDataInternalAsync, which refreshes only when NeedsToRefresh allows it
 * for the given seconds. LastRefreshTime is stamped only when a token was found, so a failed load
 * does not block the next one. The close command pops back with IAppSettingsPageViewModel as the
 * target type, and ClearModelData clears the token.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Settings;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
    public class CommunityWebViewPageViewModel : NavigatingViewModel, ICommunityWebViewPageViewModel
	{
		private string _authenticationToken;
		private string _pageTitle;
		private string _communityPageUrl;
		private string _closeButtonText;
		private string _childUrl;

		public CommunityWebViewPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
			Retry = BaseCommand.FromTask(async () => await RetryAsync());
			// Starts empty so that, without transferred data, the URL ends at "mobile/".
			_childUrl = string.Empty;
			PopReadOnlyWebViewPage = BaseCommand.FromTask(async () => await PopReadOnlyWebViewPageAsync());
		}

        public override object TransferredData { 
			set
			{
				// Non-string values are ignored, and the previous child path stays.
				if (value is string == false)
				{
					return;
				}
				_childUrl = (string)value;
			}
		}
		public string CommunityPageUrl
		{
			get => _communityPageUrl;
			set
			{
				_communityPageUrl = value;
				OnPropertyChanged(nameof(CommunityPageUrl));
			}
		}

		public string ValidationToken
		{
			get => _authenticationToken;
			set
			{
				_authenticationToken = value;
				OnPropertyChanged(nameof(ValidationToken));
			}
		}

		public string CloseButtonText
		{
			get => _closeButtonText;
			set
			{
				_closeButtonText = value;
				OnPropertyChanged(nameof(CloseButtonText));
			}
		}

		public string PageTitle
		{
			get => _pageTitle;
			set
			{
				_pageTitle = value;
				OnPropertyChanged(nameof(PageTitle));
			}
		}

		public ICommand PopReadOnlyWebViewPage { get; }

		/// <summary>
		/// LoadCompleted is set true first; LoadDataInternalAsync sets it back to false only after
		/// a successful load, so it stays true after a throttled return or a blank token.
		/// </summary>
		private async Task LoadDataAsync(int secondsToRefresh)
		{
			LoadCompleted = true;

			await LoadDataInternalAsync(secondsToRefresh);
		}

		/// <summary>
		/// The token is cleared, and the 1-second window lets a retry reload as soon as a second
		/// has passed since the last successful load.
		/// </summary>
		private async Task RetryAsync()
		{
			LoadCompleted = true;
			ValidationToken = null;
			await LoadDataInternalAsync(1);
		}

		private async Task LoadDataInternalAsync(int secondsToRefresh)
		{
			if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
				return;

			IsBusy = true;

			CommunityPageUrl = GetCommunityWebPageUrl();

			ValidationToken = UserData.ValidationToken;

			// On Android the translated label is title-cased with the current culture, so "close"
			// becomes "Close"; other platforms use the translation as it is.
			CloseButtonText = ClientConstants.BuildConfiguration.Platform == BuildPlatforms.Android ? System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TranslateExtension.GetValue("Close")) : TranslateExtension.GetValue("Close");

			// With no token, the error is shown and LastRefreshTime is left unchanged, so the next
			// Load tries again instead of being throttled.
			if (ValidationToken.IsBlank())
			{
				ShowErrorMessage("Please check your connection or try again later.");
				ShowErrorScreen = true;
				IsBusy = false;
				return;
			}

			ShowErrorScreen = false;

			// Only a load that found a token counts as a refresh for NeedsToRefresh.
			LastRefreshTime = DateTime.UtcNow;

			LoadCompleted = false;
 
			IsBusy = false;

			await Task.CompletedTask;
		}

		private async Task PopReadOnlyWebViewPageAsync()
		{
			await NavigationHelper.PopAsync<IAppSettingsPageViewModel>(Navigation);
		}

        protected override Task ClearModelData()
        {
			ValidationToken = null;
			return Task.CompletedTask;
        }

		private string GetCommunityWebPageUrl()
		{
			// A base URI with only a host has an AbsoluteUri ending in "/", so a child path
			// "forum" gives the base followed by "mobile/forum", with no extra separator.
			var communityPageUri = $"{ClientConstants.SyreRaBaseUri.AbsoluteUri}mobile/{_childUrl}";
			return communityPageUri;
		}
	}
}
