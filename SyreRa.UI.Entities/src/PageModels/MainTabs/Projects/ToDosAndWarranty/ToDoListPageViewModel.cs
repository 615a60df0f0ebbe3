using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Newtonsoft.Json;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ToDosAndWarranty
{
	public class ToDoListPageViewModel : NavigatingViewModel, IToDoListPageViewModel
	{
		#region Fields

		private string _authenticationToken;

		#endregion Fields

		#region Constructors

		public ToDoListPageViewModel(IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper) : base(null, null, userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromAction((g) => LoadDataInternal());
			RetryLoadData = BaseCommand.FromAction((g) => RetryLoadDataInternal());
		}

		#endregion Constructors

		#region Properties

		public override object TransferredData
		{
			set
			{
				// Payloads that are not a boxed int are ignored and keep the current ProjectId.
				if (!(value is int projectId))
					return;

				ProjectId = projectId;
			}
		}

		/// <summary>
		/// A fresh command is created on every read of this property.
		/// </summary>
		public ICommand HandleNavigation => BaseCommand.FromTask(async (dataFromWebView) => await HandleNavigationAsync(dataFromWebView));

		public int ProjectId { get; set; }

		public ICommand RetryLoadData { get; set; }

		public string ToDoListPageUrl
		{
			get
			{
				var toDoListPageUrl = string.Format(CultureInfo.InvariantCulture, "shared/todolist.aspx?projectoid={0}", ProjectId);

				var result = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri + WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + toDoListPageUrl);
				return result;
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

		#endregion Properties

		#region Methods

		protected override Task ClearModelData()
		{
			ProjectId = -9999;
			ValidationToken = null;

			return Task.CompletedTask;
		}

		private void LoadDataInternal()
		{
			// Repeated Load calls keep the current token; only a cleared token makes Load read
			// UserData again.
			if (!ValidationToken.IsBlank())
				return;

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

			var eventValue = string.Empty;
			var url = string.Empty;

			var isEventParsed = false;
			var isUrlParsed = false;

			try
			{
				// A null message, or JSON that is not an object of string values, throws; the
				// catch swallows it and both flags stay false.
				var deserializedStringFromWebView = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataFromWebview.ToString());
				isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
				isUrlParsed = deserializedStringFromWebView.TryGetValue("Url", out url);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Both keys must exist and the event must match exactly, case included; otherwise
				// the page is popped.
				if (isEventParsed && isUrlParsed && eventValue.Equals("showNativePhotosPage"))
				{
					await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url);
				}
				else
				{
					await NavigationHelper.PopAsync<IToDoListPageViewModel>(Navigation);
					ValidationToken = null;
				}
			}
		}

		private void RetryLoadDataInternal()
		{
			// Retry has no early return, so it rereads the token even when one is held.
			ValidationToken = UserData.ValidationToken;

			if (ValidationToken.IsBlank())
				ShowErrorMessage("Please check your connection or try again later.");
			else
				ShowErrorScreen = false;

			LoadCompleted = true;
		}

		/// <summary>
		/// Forwards to the base flag so the interface and the class share one busy state.
		/// </summary>
		bool INavigatingViewModel.IsBusy
		{
			get => base.IsBusy;
			set => base.IsBusy = value;
		}

		#endregion Methods
	}
}
