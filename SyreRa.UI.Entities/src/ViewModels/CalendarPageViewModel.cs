using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using MvvmHelpers;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.ViewModels
{
    /// <summary>
    /// Model of the calendar page that picks a task's start or finish date among the project's
    /// work days. Done reports the new dates and the task's length in work days, then closes the
    /// page.
    /// </summary>
    public class CalendarPageViewModel : ObservableObject
    {
        #region Fields

        private readonly CalendarPageDataTransfer _dataTransfer;
        private DateTime? _selectedDate;
        private string _selectedDateText;
        private List<DateTime> _specialDates;

        #endregion

        #region Constructors

        public CalendarPageViewModel(CalendarPageDataTransfer dataTransfer)
        {
            _dataTransfer = dataTransfer ?? new CalendarPageDataTransfer();

            PageTitle = _dataTransfer.PageTitle;
            PromptLabelText = _dataTransfer.PromptLabelText;
            AllowedDayOfWeeks = _dataTransfer.AllowedDayOfWeeks ?? new List<DayOfWeek>();
            Holidays = _dataTransfer.Holidays ?? new List<DateTime>();
            SpecialDates = new List<DateTime>();

            Load = BaseCommand.FromAction(_ => LoadData());
            DateSelected = BaseCommand.FromAction(date => SelectDate(date as DateTime?));
            SaveDateSelected = BaseCommand.FromTask(SaveDateSelectedAsync);

            SelectDate(_dataTransfer.SelectedDate);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by Done. For a start date: the new start, the new finish and the unchanged length
        /// in work days. For a finish date: the chosen date in startDate (and finishDate) and the
        /// new length.
        /// </summary>
        public event EventHandler<(bool isStartDateSelected, DateTime? startDate, DateTime? finishDate, int duration)> FinishedSelectingDate;

        #endregion

        #region Properties

        public string PageTitle { get; }

        public string PromptLabelText { get; }

        /// <summary>
        /// The project's work days; other days cannot be picked.
        /// </summary>
        public List<DayOfWeek> AllowedDayOfWeeks { get; }

        /// <summary>
        /// The project's holidays; they cannot be picked.
        /// </summary>
        public List<DateTime> Holidays { get; }

        /// <summary>
        /// True when the start date is picked, false for the finish date.
        /// </summary>
        public bool IsStartDateSelectionInProgress { get; set; }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        /// <summary>
        /// The selected date in the user's date format.
        /// </summary>
        public string SelectedDateText
        {
            get => _selectedDateText;
            set => SetProperty(ref _selectedDateText, value);
        }

        /// <summary>
        /// The work days the task would cover with the selected date, marked on the calendar.
        /// </summary>
        public List<DateTime> SpecialDates
        {
            get => _specialDates;
            set => SetProperty(ref _specialDates, value);
        }

        /// <summary>
        /// Marks the task's days and tells the page the calendar can be built.
        /// </summary>
        public ICommand Load { get; }

        /// <summary>
        /// Takes the tapped DateTime; days that are not work days are ignored.
        /// </summary>
        public ICommand DateSelected { get; }

        public ICommand SaveDateSelected { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// True for an allowed week day that is not a holiday.
        /// </summary>
        public bool IsWorkDay(DateTime date)
        {
            return AllowedDayOfWeeks.Contains(date.DayOfWeek) && !Holidays.Any(h => h.Date == date.Date);
        }

        /// <summary>
        /// The work days from start to finish, both included; 0 when finish is before start.
        /// </summary>
        public int CountWorkDays(DateTime start, DateTime finish)
        {
            var count = 0;
            for (var day = start.Date; day <= finish.Date; day = day.AddDays(1))
            {
                if (IsWorkDay(day))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// The day on which a task of the given length in work days ends when it starts on start;
        /// start itself for a length of 0 or 1.
        /// </summary>
        public DateTime GetFinishDate(DateTime start, int workDays)
        {
            var finish = start.Date;
            var counted = IsWorkDay(finish) ? 1 : 0;
            while (counted < workDays)
            {
                finish = finish.AddDays(1);
                if (IsWorkDay(finish))
                    counted++;
            }

            return finish;
        }

        #endregion

        #region Private Methods

        private void LoadData()
        {
            UpdateSpecialDates();
            MessagingCenter.Instance.Send(this, "CalendarDataReady");
        }

        private void SelectDate(DateTime? date)
        {
            if (date.HasValue && AllowedDayOfWeeks.Any() && !IsWorkDay(date.Value))
                return;

            SelectedDate = date;
            SelectedDateText = date?.ToString(_dataTransfer.SelectedDateTextFormat ?? "d");
            UpdateSpecialDates();
            MessagingCenter.Instance.Send(this, "UpdateCalendarSpecialDates");
        }

        private (DateTime? startDate, DateTime? finishDate, int duration) GetResult()
        {
            if (!SelectedDate.HasValue || !_dataTransfer.StartDate.HasValue || !_dataTransfer.FinishDate.HasValue)
                return (SelectedDate, SelectedDate, 0);

            if (IsStartDateSelectionInProgress)
            {
                var duration = CountWorkDays(_dataTransfer.StartDate.Value, _dataTransfer.FinishDate.Value);
                return (SelectedDate, GetFinishDate(SelectedDate.Value, duration), duration);
            }

            return (SelectedDate, SelectedDate, CountWorkDays(_dataTransfer.StartDate.Value, SelectedDate.Value));
        }

        private void UpdateSpecialDates()
        {
            var (start, finish, _) = GetResult();
            var days = new List<DateTime>();
            var from = IsStartDateSelectionInProgress ? start : _dataTransfer.StartDate;

            if (from.HasValue && finish.HasValue)
            {
                for (var day = from.Value.Date; day <= finish.Value.Date; day = day.AddDays(1))
                {
                    if (IsWorkDay(day))
                        days.Add(day);
                }
            }

            SpecialDates = days;
        }

        private async Task SaveDateSelectedAsync()
        {
            if (SelectedDate.HasValue)
            {
                var (start, finish, duration) = GetResult();
                FinishedSelectingDate?.Invoke(this, (IsStartDateSelectionInProgress, start, finish, duration));
            }

            var navigationHelper = CoreInitializer.Container.Resolve<INavigationHelper>();
            await navigationHelper.PopAsync(navigationHelper.CurrentPage.Navigation, false);
        }

        #endregion
    }
}
