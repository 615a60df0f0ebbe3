/*
 * Backs the notes page reached from clock-out: it receives the current TimeClockData from the
 * navigating page, fills read-only labels for project, activity and entry type from it, and
 * pre-fills the notes box with the last saved text. Saving writes the notes to persisted storage
 * under "LastSavedNotes", passes them to the INewTimeClockViewModel, and pops back.
 * TransferredData must be set before Load runs, since loading reads the current entry without a
 * null check.
 */
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants.Repository;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
	public class ClockOutNotesPageViewModel : NavigatingViewModel, IClockOutNotesPageViewModel
	{
		private readonly IPersistedDataWrapper _persistedData;

		private string _activity;

		private TimeClockData _currentTimeClockData;

		private string _entryType;

		private string _notesText;

		private string _projectName;

		/// <summary>
		/// A value that is not a TimeClockData throws InvalidCastException here; null is stored as
		/// is and later fails in LoadUserInterfaceElements.
		/// </summary>
		public override object TransferredData { set => _currentTimeClockData = (TimeClockData)value; }

		public string Activity
		{
			get => _activity;
			set
			{
				_activity = value;
				OnPropertyChanged(nameof(Activity));
			}
		}

		public string EntryType
		{
			get => _entryType;
			set
			{
				_entryType = value;
				OnPropertyChanged(nameof(EntryType));
			}
		}

		public string NotesText
		{
			get => _notesText;
			set
			{
				_notesText = value;
				OnPropertyChanged(nameof(NotesText));
			}
		}

		public string ProjectName
		{
			get => _projectName;
			set
			{
				_projectName = value;
				OnPropertyChanged(nameof(ProjectName));
			}
		}

		public ICommand SaveNotes { get; }

		public ClockOutNotesPageViewModel(IPersistedDataWrapper persistedData,
			IAnalyticsService analytics, IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper) : base(analytics, null, userDataHelper, navigationHelper)
		{
			_persistedData = persistedData;
			Load = BaseCommand.FromAction(_ => LoadUserInterfaceElements());
			SaveNotes = BaseCommand.FromTask(async () => await SaveNotesAsync());
			LocalStorageDocuments = new List<string> { TimeClockRepositoryConstants.TimeClockDataDocumentId, TimeClockRepositoryConstants.TimeClockEntriesDocumentId };
		}

		protected override Task ClearModelData()
		{
			// Writes the backing fields directly, so no property-changed notifications are raised
			// for the cleared values.
			_notesText = _entryType = _projectName = _activity = string.Empty;
			return Task.CompletedTask;
		}

		private void LoadUserInterfaceElements()
		{
			ProjectName = _currentTimeClockData.CurrentEntry.ProjectName;
			// A missing id becomes 0, so it matches only an item with Id 0; otherwise the
			// translated fallback text is shown.
			int currentlySelectedCostCodeId = _currentTimeClockData.CurrentEntry.CostCodeId ?? default;
			int currentlySelectedEntryTypeId = _currentTimeClockData.CurrentEntry.ContractorTimeEntryTypeId ?? default;
			Activity = _currentTimeClockData.Activities.Where(x => x.Id == currentlySelectedCostCodeId).ToList().FirstOrDefault()?.Description ?? GetTranslation("No Activity Found");
			EntryType = _currentTimeClockData.EntryTypes.Where(x => x.Id == currentlySelectedEntryTypeId).ToList().FirstOrDefault()?.Description ?? GetTranslation("No Time Entry Type Found");
			// Restores notes typed in an earlier visit, even when they were for another entry,
			// because the key is fixed.
			NotesText = _persistedData.GetValueOrDefault("LastSavedNotes", string.Empty);
			LogEvent("ClockOutNotesPageLoadingSuccessfull");
			LoadCompleted = true;
		}

		private async Task PopOutToClockOutPage()
		{
			LogEvent("NavigatingtoClockOutPagefromClockOutNotes");
			await NavigationHelper.PopAsync(base.Navigation);
		}

		private async Task SaveNotesAsync()
		{
			LogEvent("NotesSaved");
			// Text for which IsBlank() is true is stored as an empty string, while the unchanged
			// NotesText is what gets sent to the clock-out view model.
			_persistedData.PersistValue("LastSavedNotes", NotesText.IsBlank() ? string.Empty : NotesText);
			NavigationHelper.SendDataToModel<IClockOutNotesPageViewModel, INewTimeClockViewModel>(NotesText);
			await PopOutToClockOutPage();
		}
	}
}
