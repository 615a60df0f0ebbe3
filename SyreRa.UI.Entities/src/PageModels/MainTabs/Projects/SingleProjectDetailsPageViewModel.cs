/*
 * Shows one project in a webview. ReceiveData stores either a ProjectBasicInfo or a comment type,
 * project id and conversation id, and SingleProjectDetailsPageUrl turns whichever was given into
 * an encoded address under a base URL picked by the user's type. Load and RetryLoadData copy the
 * validation token from UserData, show an error when it is blank and set LoadCompleted. Load does
 * nothing once a token is held, so NavigateBackAsync clears it after popping the page to make the
 * next Load read it again.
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
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
	public class SingleProjectDetailsPageViewModel : NavigatingViewModel, ISingleProjectDetailsPageViewModel
	{
		#region Fields

		private Core.Entities.Enums.CommentType _commentType;
		private int _conversationId;
		/// <summary>
		/// When null, the URL is built from the comment type, project id and conversation id
		/// instead.
		/// </summary>
		private Core.Entities.Responses.Projects.ProjectBasicInfo _projectBasicInfo;
		private int _projectId;

		private string _validationToken;

		#endregion Fields

		#region Constructors

		public SingleProjectDetailsPageViewModel(IAnalyticsService analyticsService,
			IMessageDialogService dialogService,
			IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromAction((o) => LoadDataInternal());
			RetryLoadData = BaseCommand.FromAction((o) => RetryLoadDataInternal());
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Null until ReceiveData gets a SingleProjectDetailsDataTransfer; from then on it pops
		/// this page.
		/// </summary>
		public ICommand CustomCommand { get; private set; }

		public ICommand RetryLoadData { get; }

		public string SingleProjectDetailsPageUrl
		{
			get
			{
				var baseUrl = ClientConstants.GetProjectWebviewBaseUrl(UserData.CurrentUserType);

				return _projectBasicInfo.IsNull() ? GetTransferBasedUrl(baseUrl, UserData) : GetInfoBasedUrl(baseUrl);
			}
		}

		public string ValidationToken
		{
			get => _validationToken;
			private set
			{
				_validationToken = value;
				OnPropertyChanged(nameof(ValidationToken));
			}
		}

		#endregion Properties

		#region Methods

		public override void ReceiveData<T>(object dataToReceive)
		{
			// Any other payload is ignored, keeping the previous project fields and command.
			if (!(dataToReceive is DataTransfer.MainTabs.Projects.SingleProjectDetailsDataTransfer transfer))
				return;

			_projectBasicInfo = transfer.ProjectInfo;
			_projectId = transfer.ProjectId;
			_commentType = transfer.CommentType;
			_conversationId = transfer.ConversationId;

			CustomCommand = BaseCommand.FromTask(async (o) => await NavigateBackAsync());
		}

		protected override Task ClearModelData()
		{
			// Writes the field, not the property, so no ValidationToken change is raised here.
			_validationToken = string.Empty;
			return Task.CompletedTask;
		}

		private string GetInfoBasedUrl(string baseUrl)
		{
			// For ProjectId 42, name "A&B" and status 3 this gives
			// "ProjectOverview?projectoid=42&name=A%26B&status=3"; the later whole-string escape
			// turns %26 into %2526, so the name ends up escaped twice.
			var projectDetails = string.Format(CultureInfo.InvariantCulture,
												"ProjectOverview?projectoid={0}&name={1}&status={2}",
												_projectBasicInfo.ProjectId,
												Uri.EscapeDataString(_projectBasicInfo.Name ?? string.Empty),
												(int)_projectBasicInfo.Status);

			// The relative page path is escaped as a whole, so the name and other values become part of
			// one encoded segment appended to the base URL.
			return baseUrl + Uri.EscapeDataString(projectDetails);
		}

		private string GetTransferBasedUrl(string baseUrl, Core.Entities.Responses.Authentication.UserData userData)
		{
			var itemDetailsUrl = _commentType.ToItemDetailUrl(userData.CurrentUserType, _projectId, _conversationId);

			// WebUtility.UrlEncode encodes the whole absolute address, so ':' and '/' become %3A
			// and %2F and spaces become '+'.
			return baseUrl + WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + itemDetailsUrl);
		}

		private void LoadDataInternal()
		{
			IsBusy = false;

			// A held token means the page already loaded; returning here leaves LoadCompleted and
			// the error state as they were.
			if (!ValidationToken.IsBlank())
				return;

			ValidationToken = UserData.ValidationToken;

			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}

		private async Task NavigateBackAsync()
		{
			await NavigationHelper.PopAsync<ISingleProjectDetailsPageViewModel>(Navigation);
			ValidationToken = null;
		}

		private void RetryLoadDataInternal()
		{
			// Unlike Load, retry always rereads the token, even when one is held.
			IsBusy = false;
			ValidationToken = UserData.ValidationToken;

			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}

		/// <summary>
		/// Forwards to the base flag so callers through INavigatingViewModel see the same busy
		/// state.
		/// </summary>
		bool INavigatingViewModel.IsBusy
		{
			get => base.IsBusy;
			set => base.IsBusy = value;
		}

		#endregion Methods
	}
}
