/*
 * Shows and edits who can see a message, through client and partner visibility switches and the
 * list of partners chosen for the conversation. Load copies its values from the
 * VisibilityPageDataTransfer set through TransferredData, so that object must arrive first. Switch
 * changes are written back onto the same transfer object and sent either to the
 * compose-new-message view model or to the conversation-thread view model. Updating partners opens
 * the select partners page with copies of the project and conversation partner lists. The
 * selection made there comes back through ReceiveData and is applied to ConversationPartners on
 * the transferred settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility
{
	public class VisibilityPageViewModel : NavigatingViewModel, IVisibilityPageViewModel
	{
		#region Fields

		private List<UserInfo> _selectedPartners;

		private bool _isPageHeaderVisible;

		private bool _clientMessageVisibility;

		private bool _partnerMessageVisibility;

		private bool _isPartnerListPopulated;

		private ConversationVisibilitySettings _visibilitySettings;

		/// <summary>
		/// The object shared with the page that opened this one. Switch changes and received
		/// partner selections are written into it.
		/// </summary>
		private VisibilityPageDataTransfer _trasferredData;
		
		private bool _isUpdatePartnerVisible;

		#endregion

		#region Constructor

		public VisibilityPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
			IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService,
			userDataHelper, navigationHelper)
		{
			Load = BaseCommand.FromTask(async () => await LoadDataAsync());
			ToggleClientVisibility = BaseCommand.FromTask(async () => await ToggleClientVisibilityAsync());
			TogglePartnerVisibility = BaseCommand.FromTask(async () => await TogglePartnerVisibilityAsync());
			NavigateToUpdatePartners = BaseCommand.FromTask(async () => await NavigateToUpdatePartnersAsync());
		}

		#endregion

		#region Properties

		public bool IsPageHeaderVisible
		{
			get => _isPageHeaderVisible;
			set
			{
				_isPageHeaderVisible = value;
				OnPropertyChanged();
			}
		}

		public override object TransferredData
		{
			set
			{
				if (!(value is VisibilityPageDataTransfer dataTransfer))
					return;

				_trasferredData = dataTransfer;
			}
		}


		public bool IsPartnerListPopulated
		{
			get => _isPartnerListPopulated;
			set
			{
				_isPartnerListPopulated = value;
				OnPropertyChanged();
			}
		}


		public bool IsUpdatePartnerVisible
		{
			get => _isUpdatePartnerVisible;
			set
			{
				_isUpdatePartnerVisible = value;
				OnPropertyChanged();
			}
		}

		public bool ClientMessageVisibility
		{
			get => _clientMessageVisibility;
			set
			{
				_clientMessageVisibility = value;
				OnPropertyChanged();
			}
		}

		public bool PartnerMessageVisibility
		{
			get => _partnerMessageVisibility;
			set
			{
				_partnerMessageVisibility = value;
				OnPropertyChanged();
			}
		}

		public ConversationVisibilitySettings VisibilitySettings
		{
			get => _visibilitySettings;
			set
			{
				_visibilitySettings = value;
				OnPropertyChanged();
			}
		}

		public List<UserInfo> SelectedPartners
		{
			get => _selectedPartners;
			set
			{
				_selectedPartners = value;
				OnPropertyChanged();
			}
		}

		public ICommand NavigateToUpdatePartners { get; }

		public ICommand ToggleClientVisibility { get; }

		public ICommand TogglePartnerVisibility { get; }

		#endregion
		#region Overrides

		protected override Task ClearModelData()
		{
			SelectedPartners.Clear();
			VisibilitySettings = null;
			IsPartnerListPopulated = false;
			IsUpdatePartnerVisible = false;
			return Task.CompletedTask;
		}

		#endregion
		#region Data load methods

		private async Task LoadDataAsync()
		{
			IsBusy = true;

			LoadCompleted = false;
			VisibilitySettings = _trasferredData.VisibilitySettings;
			ClientMessageVisibility = _trasferredData.IsMessageVisibleToClient;
			PartnerMessageVisibility = _trasferredData.IsMessageVisibleToPartner;

			// Only an owner sees the page header.
			IsPageHeaderVisible = UserData.CurrentUserType == UserType.Owner;
			// The update-partners entry needs both an owner and a partner visibility type of All
			// or Custom. Any other type hides it.
			IsUpdatePartnerVisible = UserData.CurrentUserType == UserType.Owner && (VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.All || VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.Custom);
			
			IsPartnerListPopulated = VisibilitySettings.ConversationPartners.HasItems();

			// This is a copy, so later edits to SelectedPartners leave ConversationPartners
			// unchanged.
			SelectedPartners = new List<UserInfo>(VisibilitySettings.ConversationPartners);
			IsBusy = false;
			LoadCompleted = true;
			ShowErrorScreen = false;

			await Task.CompletedTask;
		}

		#endregion

		#region toggle clients

		private async Task ToggleClientVisibilityAsync()
		{
			// Without a transfer object there is nothing to update or send.
			if (_trasferredData == null)
				return;

			// Copies the current bound switch value into the transfer object and passes that
			// object on.
			_trasferredData.IsMessageVisibleToClient = ClientMessageVisibility;
			SendDataToOtherModels();

			await Task.CompletedTask;
		}

		#endregion

		#region Toggle partners

		private async Task TogglePartnerVisibilityAsync()
		{
			if (_trasferredData == null)
				return;

			_trasferredData.IsMessageVisibleToPartner = PartnerMessageVisibility;
			SendDataToOtherModels();

			await Task.CompletedTask;
		}

		private async Task NavigateToUpdatePartnersAsync()
		{
			// Both lists are copies, so the select page edits its own SelectedPartners without
			// touching these settings until ReceiveData applies them.
			var dataTransfer= new SelectPartnerPageDataTransfer
			{
				AllPartners = new List<UserInfo>(VisibilitySettings.ProjectPartners),
				SelectedPartners = new List<UserInfo>(VisibilitySettings.ConversationPartners),
				IsFromCommentVisibilityPage = false
			};

			await NavigationHelper.NavigateAsync<ISelectPartnersPageViewModel>(Navigation, dataTransfer);
		}

		#endregion

		private void SendDataToOtherModels()
		{
			// Sends the whole transfer object to the page chosen by IsFromComposeNewMessagePage.
			if (_trasferredData.IsFromComposeNewMessagePage)
			{

				NavigationHelper.SendDataToModel<IVisibilityPageViewModel, IComposeNewMessagePageViewModel>(_trasferredData);
			}
			else
			{

				NavigationHelper.SendDataToModel<IVisibilityPageViewModel, IConversationThreadPageViewModel>(_trasferredData);
			}
		}

		void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
		{
			// Handles only data sent from the select partners view model. Other senders and other
			// payload types are ignored.
			if (typeof(T) != typeof(ISelectPartnersPageViewModel))
				return;

			if (!(dataToReceive is SelectPartnerPageDataTransfer selectedPartnerData))
				return;

			// A non-empty selection replaces the partner list with the received list object
			// itself. An empty selection clears the existing list in place. SelectedPartners and
			// IsPartnerListPopulated are not refreshed here, and they change only on the next
			// load.
			if (selectedPartnerData.SelectedPartners.Any())
			{
				_trasferredData.VisibilitySettings.ConversationPartners = selectedPartnerData.SelectedPartners;
			}
			else
			{
				_trasferredData.VisibilitySettings.ConversationPartners.Clear();
			}
		}

		#region INavigatingViewModel

		/// <summary>
		/// Routes the interface's IsBusy to the base IsBusy, so both views of the busy flag stay
		/// the same.
		/// </summary>
		bool INavigatingViewModel.IsBusy
		{
			get => IsBusy;
			set => IsBusy = value;
		}

		#endregion
	}
}
