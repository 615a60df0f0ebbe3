/*
 * Lists a project's items of one conversation type, filters them by name, and on selection either
 * opens that item's conversation or, while a move-comment flow is active, moves a comment onto it.
 * TransferredData supplies the project, type and status and flags a refetch when project or type
 * changed. LoadDataInternalAsync fetches into _allItems, FilterItemsAsync copies matches into
 * _filteredItems, and SetupConversationsForDisplay pushes those into the bound CommunicationItems.
 * Search and cancel rerun only the filter and display steps, without fetching. ReceiveData
 * switches selection into move mode, and only a successful move switches it back.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Conversations;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications
{
	public class CommunicationSelectableItemsPageViewModel : NavigatingViewModel, ICommunicationSelectableItemsPageViewModel, INavigatingViewModel
	{
		#region Private Fields

		/// <summary>
		/// Starts at 0, so the first transfer with a nonzero project id compares unequal and marks
		/// a refresh as required.
		/// </summary>
		private int _projectId = 0;
		private ItemType _conversationType;
		private bool _isRefreshRequired;
		private CommentType _title;
		private string _searchBarText;
		private bool _isCancelButtonVisible;
		private bool _isNoResultsScreenVisible;
		private readonly IProjectClientService _projectClientService;
		private readonly ICommunicationService _communicationService;
		private IConnectivity _connectivity;
		/// <summary>
		/// _allItems caches the last fetch; _filteredItems is the subset currently shown. _allItems
		/// becomes null when the service returns null, which the search path checks for.
		/// </summary>
		private List<ProjectEntity> _allItems;
		private List<ProjectEntity> _filteredItems;

		#region Move Comment

		/// <summary>
		/// Set by ReceiveData and cleared only after a move succeeds, so a failed move leaves the
		/// user still choosing a target.
		/// </summary>
		private bool _isMoveCommentInProgress;
		private MoveCommentPageDataTransfer _moveCommentDataTransfer;
		private ProjectStatus _projectStatus;

		#endregion Move Comment
		#endregion Private Fields

		public CommunicationSelectableItemsPageViewModel(
			IProjectClientService projectClientService,
			ICommunicationService communicationService,
			IConnectivity connectivity,
			IAnalyticsService analyticsService,
			IMessageDialogService messageDialogService,
			IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper) : base(analyticsService, messageDialogService, userDataHelper, navigationHelper)
		{
			_projectClientService = projectClientService;
			_communicationService = communicationService;
			_connectivity = connectivity;
			_allItems = new List<ProjectEntity>();
			_filteredItems = new List<ProjectEntity>();
			// Load, Retry and RefreshData all run the same loader and differ only in throttle
			// length and in which busy flag they raise.
			Load = BaseCommand.FromTask(async () => await LoadDataAsync());
			Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
			RefreshData = BaseCommand.FromTask(async () => await RefreshDataAsync());
			SearchBarText = string.Empty;
			// The command parameter is cast directly, so binding it to anything other than a
			// string or null throws.
			SearchItems = BaseCommand.FromTask(async (s) => await SearchCommunicationItemsAsync((string)s));
			NavigateToConversation = BaseCommand.FromTask(async (s) => await NavigateToConversationAsync((ProjectEntity)s));
			CancelSearch = BaseCommand.FromTask(async () => await CancelSearchAsync());
			CommunicationItems = new ObservableRangeCollection<ProjectEntity>();
		}

		#region Presentation Properties

		public override object TransferredData
		{
			set
			{
				if (value is ConversationsPageDataTransfer dataTransfer)
				{
					// Compared before the fields are overwritten. Reopening the same project and
					// type keeps the cached list, while switching type forces a refetch regardless
					// of the throttle.
					_isRefreshRequired = _projectId != dataTransfer.ProjectId || _conversationType != dataTransfer.SelectedType;
					_projectId = dataTransfer.ProjectId;
					_conversationType = dataTransfer.SelectedType;
					PageTitle = _conversationType.ToCommentType();

					_projectStatus = dataTransfer.ProjectStatus;
				}
			}
		}

		public bool IsNoResultsScreenVisible
		{
			get { return _isNoResultsScreenVisible; }
			set
			{
				_isNoResultsScreenVisible = value;
				OnPropertyChanged();
			}
		}

		public bool IsCancelButtonVisible
		{
			get { return _isCancelButtonVisible; }
			set
			{
				_isCancelButtonVisible = value;
				OnPropertyChanged();
			}
		}

		public string SearchBarText
		{
			get => _searchBarText;
			set
			{
				_searchBarText = value;
				OnPropertyChanged();
			}
		}

		public CommentType PageTitle
		{
			get => _title;
			set
			{
				_title = value;
				OnPropertyChanged();
			}
		}

		public ICommand CancelSearch { get; }

		public ICommand SearchItems { get; }

		public ICommand NavigateToConversation { get; }

		public ICommand RefreshData { get; }

		public ObservableRangeCollection<ProjectEntity> CommunicationItems { get; set; }

		#endregion Presentation Properties

		#region Lifecycle Overrides

		protected override Task ClearModelData()
		{
			return ResetUIAsync();
		}

		private async Task LoadDataAsync()
		{
			IsBusy = true;
			LoadCompleted = false;
			// Even with the 300-second throttle, a fetch still happens when a refresh is flagged
			// or nothing is displayed yet.
			await LoadDataInternalAsync(300); // Allow 5 minute between initial loads
			LoadCompleted = true;
			IsBusy = false;
		}

		private async Task RetryLoadDataAsync()
		{
			IsBusy = true;
			await LoadDataInternalAsync(1); // Retry, no throttle
			IsBusy = false;
		}

		private async Task RefreshDataAsync()
		{
			try
			{
				// The finally block clears the pull-to-refresh indicator even if the load throws.
				IsRefreshing = true;
				LoadCompleted = false;
				await LoadDataInternalAsync(1); // Refresh, no throttle
				LoadCompleted = true;
			}
			finally
			{
				IsRefreshing = false;
			}
		}

		private async Task LoadDataInternalAsync(int secondsBetweenLoads)
		{
			try
			{
				// Fetches only if the project or type changed, the list is empty, or
				// NeedsToRefresh reports the interval has passed; otherwise the current display is
				// left untouched.
				if (_isRefreshRequired || !CommunicationItems.Any() || NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
				{
					_allItems = await _projectClientService.GetEntitiesInfoForProject(_projectId, new List<ItemType> { _conversationType });
					// A null result is treated as a failed request, while an empty list is a valid
					// answer that shows the no-results screen instead.
					if (_allItems == null)
					{
						await ResetUIAsync();
						ShowErrorMessage("Please check your connection or try again later.");
						return;
					}

					if (!_allItems.Any())
					{
						await ResetUIAsync();
						IsNoResultsScreenVisible = true;
						ShowErrorScreen = false;
						return;
					}

					IsNoResultsScreenVisible = false;
					// Reapplies the current search text, so a refresh keeps an active search; the
					// failure paths above clear that text through ResetUIAsync.
					await FilterItemsAsync(SearchBarText);

					await SetupConversationsForDisplay();

					// Update the last load time
					LastRefreshTime = DateTime.UtcNow;

					ShowErrorScreen = false;
					_isRefreshRequired = false;
				}
			}
			catch (Exception ex)
			{
				ErrorHappened(ex);
			}
		}

		/// <summary>
		/// Matching is a case-insensitive substring test made by lowercasing both sides. For
		/// example, "Roof" matches "Main roofing", and blank text copies every cached item.
		/// </summary>
		private async Task FilterItemsAsync(string searchText)
		{
			// A fresh list is built on each call rather than filtering in place, so _allItems is
			// never altered by a search.
			_filteredItems = new List<ProjectEntity>();

			if (searchText.IsBlank())
			{
				_filteredItems.AddRange(_allItems);
				return;
			}

			var filtered = _allItems.Where(i => i.ItemName.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
			_filteredItems.AddRange(filtered);
			await Task.CompletedTask;
		}

		//search items
		private async Task SearchCommunicationItemsAsync(string text)
		{
			// Guards the state left after a null fetch, when no cache exists to filter.
			if (_allItems == null)
				return;

			await FilterItemsAsync(text);
			// Setup the UI
			await SetupConversationsForDisplay();
		}

		/// <summary>
		/// Shows the full cached list again without going back to the service.
		/// </summary>
		private async Task CancelSearchAsync()
		{
			SearchBarText = string.Empty;
			IsCancelButtonVisible = false;
			IsNoResultsScreenVisible = false;
			await FilterItemsAsync(string.Empty);
			await SetupConversationsForDisplay();
		}

		private async Task SetupConversationsForDisplay()
		{
			// An empty filter result clears the visible list and shows the no-results screen,
			// whether the cause is the search or the data.
			if (!_filteredItems.Any())
			{
				CommunicationItems.Clear();
				IsNoResultsScreenVisible = true;
				return;
			}

			IsNoResultsScreenVisible = false;
			// ReplaceRange swaps the whole contents in one update instead of raising a change for
			// each item.
			CommunicationItems.ReplaceRange(_filteredItems);
			await Task.CompletedTask;
		}

		private async Task ResetUIAsync()
		{
			CommunicationItems.Clear();
			// The null-conditional calls are needed because _allItems can be null after a failed
			// fetch.
			_allItems?.Clear();
			_filteredItems?.Clear();
			IsNoResultsScreenVisible = false;
			IsCancelButtonVisible = false;
			SearchBarText = string.Empty;
			await Task.CompletedTask;
		}

		private async Task NavigateToConversationAsync(ProjectEntity selected)
		{
			// In move mode a tap chooses the comment's destination instead of opening a
			// conversation.
			if (_isMoveCommentInProgress)
			{
				await NavigateToConversationThreadAsync(selected);
				return;
			}

			// Bid items open their own list of conversations; every other type opens a single
			// thread directly, with its comment type derived from the item type.
			if (selected.ItemType == ItemType.Bid)
			{
				var dataTransfer = new BidConversationsPageDataTransfer
				{
					BidId = selected.ItemId,
					BidName = selected.ItemName,
					ProjectId = _projectId,
					ProjectStatus = _projectStatus
				};

				await NavigationHelper.NavigateModalAsync<IBidConversationsPageViewModel>(Navigation, dataTransfer);
			}
			else
			{
				var dataTransfer = new ConversationThreadPageDataTransfer
				{
					CType = selected.ItemType.ToCommentType(),
					ProjectId = _projectId,
					ThreadId = selected.ItemId,
					ThreadName = selected.DisplayedItemName,
					ProjectStatus = _projectStatus
				};

				await NavigationHelper.NavigateModalAsync<IConversationThreadPageViewModel>(Navigation, dataTransfer);
			}
		}

		private async Task NavigateToConversationThreadAsync(ProjectEntity selected)
		{
			string errorTitle = GetTranslation("Default_Error_Title");

			IsBusy = true;

			// The move uses the project id from the move transfer, while the thread opened
			// afterwards uses this page's _projectId.
			var comment = _moveCommentDataTransfer.Comment;

			try
			{
				var response = await _communicationService.MoveComment(comment.CommentFK, comment.CommentTypeId.ToItemType(), comment.IsVisibleToClient, comment.IsVisibleToPartner, MessageEntityType.None, comment.CommentOId, _moveCommentDataTransfer.ProjectId, selected);
				// A validation error shows a generic message and keeps move mode active, so
				// another item can be picked.
				if (response.ValidationError)
				{
					await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
				}
				else
				{
					var dataTransfer = new ConversationThreadPageDataTransfer
					{
						CType = selected.ItemType.ToCommentType(),
						ProjectId = _projectId,
						ThreadId = selected.ItemId,
						ThreadName = selected.DisplayedItemName,
						ProjectStatus = _projectStatus
					};

					_isMoveCommentInProgress = false;

					// The thread view model receives the data as if it came from the move-comment
					// topic page, and navigation then pops back to that existing thread page
					// instead of pushing a new one.
					NavigationHelper.SendDataToModel<IMoveCommentTopicPageViewModel, IConversationThreadPageViewModel>(dataTransfer);
					await NavigationHelper.PopToAsync<IConversationThreadPageViewModel>(Navigation, false);
				}
			}
			catch (Exception ex)
			{
				LogException(ex);

				// The connectivity check decides between the connection-failure message and the
				// generic error text.
				if (!_connectivity.IsConnected)
				{
					await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
				}
				else
				{
					await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
				}
			}
			finally
			{
				IsBusy = false;
			}
		}

		#endregion Lifecycle Overrides

		#region Underlying Supporting Methods

		/// <summary>
		/// Accepts only a MoveCommentPageDataTransfer sent under IMoveCommentTopicPageViewModel;
		/// any other sender or payload leaves move mode unchanged.
		/// </summary>
		public override void ReceiveData<T>(object dataToReceive)
		{
			// Only accept data that you want, ignore others
			if (typeof(T) != typeof(IMoveCommentTopicPageViewModel) ||
				!(dataToReceive is MoveCommentPageDataTransfer dataTransfer))
				return;

			_moveCommentDataTransfer = dataTransfer;
			_isMoveCommentInProgress = true;
		}

		/// <summary>
		/// The explicit interface implementation forwards to the base IsBusy, so both views of the
		/// flag stay in step.
		/// </summary>
		bool INavigatingViewModel.IsBusy { get { return IsBusy; } set { IsBusy = value; } }

		#endregion Underlying Supporting Methods
	}
}
