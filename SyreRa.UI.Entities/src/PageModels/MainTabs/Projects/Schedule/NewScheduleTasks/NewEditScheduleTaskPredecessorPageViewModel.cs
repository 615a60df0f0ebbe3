/*
 * Drives a page that edits one predecessor link of a schedule task. Setting TransferredData fills
 * the private fields and the bound properties, and it must happen before UpdatePredecessor or
 * DeletePredecessor run, because both read the fields it sets. The user picks a link type, a lag
 * or lead sign and a day count. Update writes these back onto the predecessor, puts it into the
 * task's predecessor list and sends the whole task to the schedule service. Delete removes the
 * link after a confirmation and saves the same way; both then signal the task details page and pop
 * back to it.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.Schedule;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public class NewEditScheduleTaskPredecessorPageViewModel : NavigatingViewModel, INewEditScheduleTaskPredecessorPageViewModel, INavigatingViewModel
    {
        //Private
        private int _days;
        /// <summary>
        /// The predecessor object is changed in place by UpdatePredecessorAsync, so after an update
        /// its values match the current selections.
        /// </summary>
        private ScheduleTaskPredecessor _predecessorToEdit;
        private SelectableItemDisplayModel _selectedPredecessorType, _selectedLagLeadType;
        private bool _isDeletePredecessorButtonVisible;
        private string _predecessorName, _predecessorDates, _workdays;
        private readonly IScheduleService _scheduleService;
        private readonly IMessageDialogService _dialogService;
        private ScheduleTaskDetailItem _scheduleTaskToEdit;
        private int _projectId;
        /// <summary>
        /// Set to true once an update has changed the task, so later taps of update still save even
        /// though the changed predecessor now equals the selections.
        /// </summary>
        private bool _hasUnsavedEdit;
        private readonly IValidationHelper _validationHelper;
        private string _title, _subTitle;
        //Public
        public ObservableRangeCollection<SelectableItemDisplayModel> PredecessorTypeList { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> PredecessorLagLeadSource { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public NewEditScheduleTaskPredecessorPageViewModel(IValidationHelper validationHelper, IScheduleService scheduleService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _validationHelper = validationHelper;
            _dialogService = dialogService;
            _scheduleService = scheduleService;
            // Load and Retry run the same method, which only marks loading as finished; the page's
            // data comes from TransferredData instead.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            DeletePredecessor = BaseCommand.FromTask(async () => await DeletePredecessorAsync());
            UpdatePredecessor = BaseCommand.FromTask(async () => await UpdatePredecessorAsync());
        }
        public int Days
        {
            get
            {
                return _days;
            }
            set
            {
                _days = value;
                OnPropertyChanged(nameof(Days));
            }
        }
        public bool IsDeletePredecessorButtonVisible { get => _isDeletePredecessorButtonVisible; set { _isDeletePredecessorButtonVisible = value; OnPropertyChanged(nameof(IsDeletePredecessorButtonVisible)); } }
        public ICommand DeletePredecessor { get; }
        public SelectableItemDisplayModel SelectedPredecessorType { get => _selectedPredecessorType; set { _selectedPredecessorType = value; OnPropertyChanged(nameof(SelectedPredecessorType)); } }
        public SelectableItemDisplayModel SelectedLagLeadType { get => _selectedLagLeadType; set { _selectedLagLeadType = value; OnPropertyChanged(nameof(SelectedLagLeadType)); } }
        public string PredecessorName { get => _predecessorName; set { _predecessorName = value; OnPropertyChanged(nameof(PredecessorName)); } }
        public string Workdays { get => _workdays; set { _workdays = value; OnPropertyChanged(nameof(Workdays)); } }
        public string PageTitle { get => _title; set { _title = value; OnPropertyChanged(nameof(PageTitle)); } }
        public string PageSubTitle { get => _subTitle; set { _subTitle = value; OnPropertyChanged(nameof(PageSubTitle)); } }
        public string PredecessorDates { get => _predecessorDates; set { _predecessorDates = value; OnPropertyChanged(nameof(PredecessorDates)); } }
        public ICommand UpdatePredecessor { get; }

        /// <summary>
        /// Maps the interface's IsBusy onto the base class property, so both names read and write
        /// one value.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored and leave the page as it was.
                if (value is EditScheduleTaskPredecessorDataTransfer dataTransfer)
                    SetUIElements(dataTransfer);
            }
        }
        /// <summary>
        /// Clearing the page only hides the delete button; the other fields keep their values until
        /// the next TransferredData.
        /// </summary>
        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }
        private async Task ResetUIAsync()
        {
            IsDeletePredecessorButtonVisible = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is fetched here; this only clears the busy state and marks the load as
        /// completed.
        /// </summary>
        private async Task LoadDataAsync()
        {
            IsBusy = false;
            LoadCompleted = true;
            await Task.CompletedTask;
        }

        private void SetUIElements(EditScheduleTaskPredecessorDataTransfer transferData)
        {

            _projectId = transferData.ProjectId;
            _scheduleTaskToEdit = transferData.ScheduleTaskToEdit;
            _predecessorToEdit = transferData.PredecessorToAddEdit;
            _hasUnsavedEdit = false;
            // A PredecessorId of -1 marks a link that is not saved yet, so there is nothing to
            // delete and the button stays hidden.
            IsDeletePredecessorButtonVisible = _predecessorToEdit.PredecessorId != -1;
            PredecessorName = $"{_predecessorToEdit.FromSequenceNumber} - {_predecessorToEdit.FromTaskName}";
            PredecessorDates = BuildPredecessorDates(_predecessorToEdit);
            // Only counts above 1 use the plural: 5 gives "5 Days", while 1 or 0 use the "Day"
            // translation.
            Workdays = $"{_predecessorToEdit.WorkDays} {(_predecessorToEdit.WorkDays > 1 ? GetTranslation("Days") : GetTranslation("Day"))}";
            PageTitle = GetTranslation("EditPredecessor");
            PageSubTitle = _scheduleTaskToEdit.TaskName;
            // The sign of Lag is split off: a Lag of -2 shows Days as 2, and
            // AssignSelectedLagLeadType then picks "-".
            Days = Math.Abs(_predecessorToEdit.Lag);
            // The lists must be built before the two Assign calls, which look up their items in
            // them.
            BuildPredecessorTypeList();
            BuildLagLeadTypeList();
            AssignSelectedPredecessorType(_predecessorToEdit.PredecessorType);
            AssignSelectedLagLeadType(_predecessorToEdit.Lag);


        }
        /// <summary>
        /// Returns one date when start and finish fall on the same day, otherwise "start - finish".
        /// </summary>
        private string BuildPredecessorDates(ScheduleTaskPredecessor taskPredecessor)
        {
            // The year flag is true only when the two dates fall in different years, and it is
            // passed to both calls of the formatting extension.
            var showYear = taskPredecessor.FromTaskStartDate.Year != taskPredecessor.FromTaskFinishDate.Year;

            var startDate = taskPredecessor.FromTaskStartDate.ToString(UserInfo.DateFormat, showYear);
            if (taskPredecessor.FromTaskStartDate.Date == taskPredecessor.FromTaskFinishDate.Date) return startDate;

            var fromDate = taskPredecessor.FromTaskFinishDate.ToString(UserInfo.DateFormat, showYear);
            return $"{startDate} - {fromDate}";
        }

        private void BuildPredecessorTypeList()
        {
            var tempStore = new System.Collections.Generic.List<SelectableItemDisplayModel>();
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "Finish-Start",
                TypeId = (int)PredecessorType.FinishStart
            });
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "Start-Finish",
                TypeId = (int)PredecessorType.StartFinish
            });
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "Start-Start",
                TypeId = (int)PredecessorType.StartStart
            });
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "Finish-Finish",
                TypeId = (int)PredecessorType.FinishFinish
            });
            PredecessorTypeList.ReplaceRange(tempStore);
        }
        private void BuildLagLeadTypeList()
        {
            var tempStore = new System.Collections.Generic.List<SelectableItemDisplayModel>();
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "+",
                TypeId = (int)PredecessorLagLeadType.Lag
            });
            tempStore.Add(new SelectableItemDisplayModel
            {
                Description = "-",
                TypeId = (int)PredecessorLagLeadType.Lead
            });
            PredecessorLagLeadSource.ReplaceRange(tempStore);

        }
        private void AssignSelectedPredecessorType(PredecessorType predecessorType)
        {
            // First throws if the type matches none of the four items built in
            // BuildPredecessorTypeList.
            SelectedPredecessorType = PredecessorTypeList.First(x => x.TypeId == (int)predecessorType);
        }
        private void AssignSelectedLagLeadType(int days)
        {
            // Relies on the order in BuildLagLeadTypeList, where index 0 is "+" (lag) and index 1
            // is "-" (lead); a lag of 0 counts as "+".
            SelectedLagLeadType = days >= 0 ? PredecessorLagLeadSource[0] : PredecessorLagLeadSource[1];
        }
        private async Task DisplayErrorAlert()
        {
            await DisplayMessage(GetTranslation("Oops_Error_Title"), GetTranslation("Error_Saving_Schedule"));
        }
        private async Task UpdatePredecessorAsync()
        {
            // With no earlier edit and no change in the selections, the page pops back to the
            // details page without saving.
            if (!_hasUnsavedEdit && !CheckIfPredecessorHasChanged())
            {
                await NavigationHelper.PopToAsync<INewScheduleTaskDetailsPageViewModel>(Navigation, false, ParentPage);
                return;
            }

            _predecessorToEdit.PredecessorType = (PredecessorType)SelectedPredecessorType.TypeId;
            // The sign comes from the lag or lead choice: Days 3 with "-" stores -3, and with "+"
            // stores 3.
            _predecessorToEdit.Lag = (SelectedLagLeadType.TypeId) == (int)PredecessorLagLeadType.Lag ? Days : -Days;
            // Any entry with the same PredecessorId is removed before the edited object is added,
            // so an existing link is replaced rather than listed twice; a new link with id -1 also
            // removes other -1 entries.
            _scheduleTaskToEdit.PredecessorList.RemoveAll(pd => pd.PredecessorId == _predecessorToEdit.PredecessorId);
            _scheduleTaskToEdit.PredecessorList.Add(_predecessorToEdit);
            _hasUnsavedEdit = true;

            await SaveScheduleTaskWithUpdatedPredecessorsAsync();
        }
        private bool CheckIfPredecessorHasChanged()
        {
            // A new, unsaved predecessor always counts as changed.
            if (_predecessorToEdit.PredecessorId == -1) return true;
            // Compares the day count, the type and the sign with the stored values, deriving the
            // sign the same way as AssignSelectedLagLeadType; any difference returns true.
            return !(Days == Math.Abs(_predecessorToEdit.Lag) &&
                SelectedPredecessorType.TypeId == (int)_predecessorToEdit.PredecessorType &&
                SelectedLagLeadType.TypeId == (_predecessorToEdit.Lag >= 0 ? (int)PredecessorLagLeadType.Lag : (int)PredecessorLagLeadType.Lead));

        }
        private async Task SaveScheduleTaskWithUpdatedPredecessorsAsync()
        {
            try
            {
                // Marks the page as busy while saving; the finally block restores both flags on
                // every path, including the early return and the catch.
                LoadCompleted = false;
                IsBusy = true;
                // The whole task goes in the request, with its full predecessor list, and with the
                // flags for updating dependent tasks and for publishing set.
                var updateScheduleTaskRequest = new Core.Entities.Requests.Projects.Schedule.UpdateScheduleTaskItemRequest
                {
                    ScheduleTask = _scheduleTaskToEdit,
                    ProjectId = _projectId,
                    UpdateDependentTasks = true,
                    IsPublishScheduleRequired = true,
                    AddTaskBelowOId = -1
                };
                var result = await _scheduleService.UpdatePublishedScheduleTask(updateScheduleTaskRequest);
                // A null result, or a result listing ScheduleNotAvailable, shows the generic save
                // error and leaves the page open.
                if (result == null || result.ValidationErrorList.Any(i => i == (int)ValidationError.ScheduleNotAvailable))
                {
                    await DisplayErrorAlert();
                    return;
                }
                if (result.ValidationError)
                {
                    // Only the first error code is turned into a message; after the message the
                    // code still goes on to signal and pop back.
                    ValidationErrorModel validationErrorModel = _validationHelper.GetSchedulingErrorMessage(result.ValidationErrorList.FirstOrDefault());
                    await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content);
                }
                // Sends true to the details page before popping back to it.
                NavigationHelper.SendDataToModel<IAddEditScheduleTaskPageViewModel, INewScheduleTaskDetailsPageViewModel>(true, ParentPage);
                await NavigationHelper.PopToAsync<INewScheduleTaskDetailsPageViewModel>(Navigation, false, ParentPage);

            }
            catch (Exception e)
            {
                // Any exception shows the generic save error, and the page stays open.
                await DisplayErrorAlert();

            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
            await Task.CompletedTask;
        }
        private async Task DeletePredecessorAsync()
        {
            // Returns at once if the user cancels, leaving the list unchanged.
            var confirmDelete = await _dialogService.ConfirmAsync(GetTranslation("Delete_Predecessor"), GetTranslation("Delete_Predecessor_Relationship_DialogMessage"), GetTranslation("Delete"), GetTranslation("Cancel"));
            if (!confirmDelete) return;
            // The link is removed from the in-memory list before the save, so the list stays
            // changed even if the save fails.
            _scheduleTaskToEdit.PredecessorList.RemoveAll(x => x.PredecessorId == _predecessorToEdit.PredecessorId);
            await SaveScheduleTaskWithUpdatedPredecessorsAsync();
        }
    }
}
