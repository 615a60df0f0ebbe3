using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// A month calendar for picking one date: a title with the month and arrows to the previous
    /// and next month, the names of the week days and a button per day. Days outside WorkDays and
    /// holidays are disabled; special dates are shown bold. Tapping a day selects it and runs
    /// DateCommand with the date.
    /// </summary>
    public class Calendar : StackLayout
    {
        #region Bindable Properties

        /// <summary>
        /// The selected date; null when none is selected.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
            nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((Calendar)bindable).UpdateDayButtons());

        /// <summary>
        /// The dates shown bold.
        /// </summary>
        public static readonly BindableProperty SpecialDatesProperty = BindableProperty.Create(
            nameof(SpecialDates), typeof(List<DateTime>), typeof(Calendar), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Calendar)bindable).UpdateDayButtons());

        #endregion

        #region Fields

        private readonly Dictionary<Button, DateTime> _dayButtons = new Dictionary<Button, DateTime>();
        private Label _titleLabel;
        private Grid _daysGrid;
        private DateTime _shownMonth;

        #endregion

        #region Events

        /// <summary>
        /// Raised when StartCalendarRendering has built the calendar.
        /// </summary>
        public event EventHandler RenderCalendarComplete;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        /// <summary>
        /// Gets or sets the dates shown bold.
        /// </summary>
        public List<DateTime> SpecialDates
        {
            get => (List<DateTime>)GetValue(SpecialDatesProperty);
            set => SetValue(SpecialDatesProperty, value);
        }

        /// <summary>
        /// Gets or sets the week days that can be picked; empty or null allows every day.
        /// </summary>
        public List<DayOfWeek> WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the dates that cannot be picked.
        /// </summary>
        public List<DateTime> Holidays { get; set; }

        /// <summary>
        /// Gets or sets the command run with the tapped date.
        /// </summary>
        public ICommand DateCommand { get; set; }

        /// <summary>
        /// Gets or sets whether the date being picked is a start date (kept for the caller).
        /// </summary>
        public bool IsStartDateSelectionInProgress { get; set; }

        /// <summary>
        /// Gets or sets a date of the month shown first.
        /// </summary>
        public DateTime StartDate { get; set; } = DateTime.Today;

        /// <summary>
        /// Gets or sets the first day of the week.
        /// </summary>
        public DayOfWeek StartDay { get; set; } = DayOfWeek.Sunday;

        /// <summary>
        /// Gets or sets whether several dates can be selected; only one is kept here.
        /// </summary>
        public bool MultiSelectDates { get; set; }

        /// <summary>
        /// Gets or sets whether week numbers are shown; they are not drawn.
        /// </summary>
        public bool ShowNumberOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the background of the days that can be picked.
        /// </summary>
        public Color DatesBackgroundColor { get; set; } = Color.White;
        /// <summary>
        /// Gets or sets the text colour of the days of the shown month.
        /// </summary>
        public Color DatesTextColor { get; set; } = Color.Black;
        /// <summary>
        /// Gets or sets the text colour of the days of the months before and after.
        /// </summary>
        public Color DatesTextColorOutsideMonth { get; set; } = Color.Gray;
        /// <summary>
        /// Gets or sets the text colour of the selected day.
        /// </summary>
        public Color SelectedTextColor { get; set; } = Color.Black;
        /// <summary>
        /// Gets or sets the border colour of the selected day.
        /// </summary>
        public Color SelectedBorderColor { get; set; } = Color.Black;
        /// <summary>
        /// Gets or sets the border width of the selected day.
        /// </summary>
        public int SelectedBorderWidth { get; set; } = 1;
        /// <summary>
        /// Gets or sets the background of the days that cannot be picked.
        /// </summary>
        public Color DisabledBackgroundColor { get; set; } = Color.LightGray;
        /// <summary>
        /// Gets or sets the text colour of the days that cannot be picked.
        /// </summary>
        public Color DisabledTextColor { get; set; } = Color.Black;
        /// <summary>
        /// Gets or sets the border width of the days that cannot be picked.
        /// </summary>
        public int DisabledBorderWidth { get; set; }
        /// <summary>
        /// Gets or sets the colour of the lines between the days.
        /// </summary>
        public Color BorderColor { get; set; } = Color.LightGray;
        /// <summary>
        /// Gets or sets the width of the lines between the days.
        /// </summary>
        public int BorderWidth { get; set; } = 1;
        /// <summary>
        /// Gets or sets the width of the line around the days.
        /// </summary>
        public int OuterBorderWidth { get; set; } = 1;
        /// <summary>
        /// Gets or sets the text colour of the month title.
        /// </summary>
        public Color TitleLabelTextColor { get; set; } = Color.Black;
        /// <summary>
        /// Gets or sets the image of the button to the previous month.
        /// </summary>
        public ImageSource TitleLeftArrowImage { get; set; }
        /// <summary>
        /// Gets or sets the image of the button to the next month.
        /// </summary>
        public ImageSource TitleRightArrowImage { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the calendar for the month of StartDate, then raises RenderCalendarComplete.
        /// </summary>
        public void StartCalendarRendering()
        {
            _shownMonth = new DateTime(StartDate.Year, StartDate.Month, 1);
            Children.Clear();
            Children.Add(CreateTitle());
            Children.Add(CreateDaysGrid());
            RenderCalendarComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Redraws the days after the list of special dates has changed in place.
        /// </summary>
        public void RaiseSpecialDatesChanged()
        {
            UpdateDayButtons();
        }

        #endregion

        #region Private Methods

        private View CreateTitle()
        {
            var title = new Grid { Padding = new Thickness(0, 8) };
            title.ColumnDefinitions.Add(new ColumnDefinition { Width = 44 });
            title.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            title.ColumnDefinitions.Add(new ColumnDefinition { Width = 44 });

            var previous = new ImageButton { Source = TitleLeftArrowImage, BackgroundColor = Color.Transparent, AutomationId = "calendarPreviousMonth" };
            previous.Clicked += (s, e) => ShowMonth(_shownMonth.AddMonths(-1));
            var next = new ImageButton { Source = TitleRightArrowImage, BackgroundColor = Color.Transparent, AutomationId = "calendarNextMonth" };
            next.Clicked += (s, e) => ShowMonth(_shownMonth.AddMonths(1));

            _titleLabel = new Label
            {
                TextColor = TitleLabelTextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                AutomationId = "calendarTitle"
            };

            title.Children.Add(previous, 0, 0);
            title.Children.Add(_titleLabel, 1, 0);
            title.Children.Add(next, 2, 0);
            return title;
        }

        private View CreateDaysGrid()
        {
            _daysGrid = new Grid { ColumnSpacing = BorderWidth, RowSpacing = BorderWidth, BackgroundColor = BorderColor, Padding = OuterBorderWidth };

            for (int column = 0; column < 7; column++)
                _daysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // The header row names the week days, starting at StartDay.
            for (int column = 0; column < 7; column++)
            {
                var day = (DayOfWeek)(((int)StartDay + column) % 7);
                _daysGrid.Children.Add(new Label
                {
                    Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day),
                    HorizontalTextAlignment = TextAlignment.Center,
                    BackgroundColor = DatesBackgroundColor,
                    TextColor = DatesTextColor
                }, column, 0);
            }

            FillDays();
            return _daysGrid;
        }

        private void ShowMonth(DateTime month)
        {
            _shownMonth = month;
            FillDays();
        }

        /// <summary>
        /// Six weeks of buttons from the first StartDay on or before the first of the month.
        /// </summary>
        private void FillDays()
        {
            foreach (var button in _dayButtons.Keys)
                _daysGrid.Children.Remove(button);

            _dayButtons.Clear();
            _titleLabel.Text = _shownMonth.ToString("MMMM yyyy", CultureInfo.CurrentCulture);

            var offset = ((int)_shownMonth.DayOfWeek - (int)StartDay + 7) % 7;
            var first = _shownMonth.AddDays(-offset);

            for (int index = 0; index < 42; index++)
            {
                var date = first.AddDays(index);
                var button = new Button
                {
                    Text = date.Day.ToString(CultureInfo.CurrentCulture),
                    CornerRadius = 0,
                    Padding = 0,
                    AutomationId = $"calendarDay{date:yyyyMMdd}"
                };
                button.Clicked += OnDayClicked;
                _dayButtons.Add(button, date);
                _daysGrid.Children.Add(button, index % 7, index / 7 + 1);
            }

            UpdateDayButtons();
        }

        private bool IsEnabledDate(DateTime date)
        {
            var isWorkDay = WorkDays == null || WorkDays.Count == 0 || WorkDays.Contains(date.DayOfWeek);
            var isHoliday = Holidays != null && Holidays.Any(h => h.Date == date.Date);
            return isWorkDay && !isHoliday;
        }

        private void UpdateDayButtons()
        {
            foreach (var pair in _dayButtons)
            {
                var button = pair.Key;
                var date = pair.Value;
                var isEnabled = IsEnabledDate(date);
                var isSelected = SelectedDate.HasValue && SelectedDate.Value.Date == date.Date;
                var isSpecial = SpecialDates != null && SpecialDates.Any(d => d.Date == date.Date);

                button.IsEnabled = isEnabled;
                button.BackgroundColor = isEnabled ? DatesBackgroundColor : DisabledBackgroundColor;
                button.TextColor = !isEnabled ? DisabledTextColor
                    : isSelected ? SelectedTextColor
                    : date.Month == _shownMonth.Month ? DatesTextColor : DatesTextColorOutsideMonth;
                button.BorderColor = isSelected ? SelectedBorderColor : BorderColor;
                button.BorderWidth = isSelected ? SelectedBorderWidth : isEnabled ? 0 : DisabledBorderWidth;
                button.FontAttributes = isSpecial || isSelected ? FontAttributes.Bold : FontAttributes.None;
            }
        }

        private void OnDayClicked(object sender, EventArgs e)
        {
            if (!(sender is Button button) || !_dayButtons.TryGetValue(button, out var date))
                return;

            SelectedDate = date;

            if (DateCommand?.CanExecute(date) != false)
                DateCommand?.Execute(date);
        }

        #endregion
    }
}
