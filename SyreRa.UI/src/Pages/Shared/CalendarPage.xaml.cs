/*
 * Shows a calendar control whose settings come from the CalendarPageViewModel in the page's
 * BindingContext. On appearing, the page subscribes to the view model's messages and runs its Load
 * command. "CalendarDataReady" builds the calendar on a background task and adds it to the layout
 * on the main thread, while "UpdateCalendarSpecialDates" redraws its special dates. The main grid
 * replaces the activity indicator once rendering completes. On disappearing, the page detaches the
 * control, clears the layout and drops its subscriptions and view model, so each appearance builds
 * a fresh calendar.
 */
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage
    {
        /// <summary>
        /// Set when a calendar is built and reset to null on disappearing; the queued layout add
        /// compares against it to skip stale instances.
        /// </summary>
        private Calendar _calendarView;                
        private CalendarPageViewModel _bindingContext;        

        public CalendarPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Send(this, "preventLandscape");
            }

            // The cast throws if BindingContext holds another type; a null context leaves the page
            // without subscriptions or loading.
            _bindingContext = (CalendarPageViewModel)BindingContext;

            if (_bindingContext is null)
                return;

            // Subscribing before Load runs means a "CalendarDataReady" message sent while Load
            // executes is still received.
            RegisterForMessages();
            _bindingContext.Load?.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform == "Android")
            {
                MessagingCenter.Send(this, "allowLandscapePortrait");
            }

            // Unhooking the event and both bindings stops the old control from updating the view
            // model or the page after it leaves the screen.
            if (_calendarView != null)
            {
                _calendarView.RenderCalendarComplete -= CalendarView_RenderCalendarComplete;
                _calendarView.SelectedDate = null;
                _calendarView.RemoveBinding(Calendar.SelectedDateProperty);
                _calendarView.RemoveBinding(Calendar.SpecialDatesProperty);
                _calendarView = null;
            }
            // Clearing is queued to the main thread, so it runs after this method returns.
            Device.BeginInvokeOnMainThread(() => { CalendarStackLayout.Children.Clear(); });
            UnRegisterFromMessages();
            _bindingContext = null;
        }

        private void RegisterForMessages()
        {
            MessagingCenter.Instance.Subscribe<CalendarPageViewModel>(this, "CalendarDataReady", (s) =>
            {
                // Construction runs on a pool thread; only the layout insertion is sent back to
                // the main thread.
                Task.Run(ConstructCalendarAsync);
            });

            MessagingCenter.Instance.Subscribe<CalendarPageViewModel>(this, "UpdateCalendarSpecialDates", (s) =>
            {                
                Device.BeginInvokeOnMainThread(() =>
                {                    
                    _calendarView.RaiseSpecialDatesChanged();
                });
            });        
        }

        private void UnRegisterFromMessages()
        {
            MessagingCenter.Instance.Unsubscribe<CalendarPageViewModel>(this, "UpdateCalendarSpecialDates");
            MessagingCenter.Instance.Unsubscribe<CalendarPageViewModel>(this, "CalendarDataReady");          
        }

        private void CalendarView_RenderCalendarComplete(object sender, EventArgs e)
        {
            // The handler can be reached from the pool thread that started rendering, so
            // visibility changes are dispatched to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainGrid.IsVisible = true;
                ActivityIndicatorLayout.IsVisible = false;
            });            
        }

        private Task<bool> ConstructCalendarAsync()
        {
            var calendarView = new Calendar
            {
                BackgroundColor = (Color)Application.Current.Resources["Color10"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                DatesBackgroundColor = Color.FromHex("#FFFFFF"),
                WorkDays = _bindingContext.AllowedDayOfWeeks,
                SelectedTextColor = Color.Black,
                DisabledBorderWidth = 0,
                DisabledBackgroundColor = Color.FromHex("#DDDDDD"),
                DisabledTextColor = Color.FromHex("#000000"),
                BorderWidth = 1,
                OuterBorderWidth = 1,
                BorderColor = Color.FromHex("#DDDDDD"),
                SelectedBorderColor = Color.FromHex("#DDDDDD"),
                SelectedBorderWidth = 1,
                ShowNumberOfWeek = false,
                StartDay = DayOfWeek.Sunday,                
                StartDate = _bindingContext.SelectedDate ?? DateTime.Now,
                MultiSelectDates = false,
                Holidays = _bindingContext.Holidays,
                DatesTextColor = Color.FromHex("#000000"),
                DatesTextColorOutsideMonth = Color.FromHex("#8C8C8C"),
                TitleLabelTextColor = Color.Black,
                TitleLeftArrowImage = "CalendarLeftArrow.png",
                TitleRightArrowImage = "CalendarRightArrow.png",
                DateCommand = _bindingContext.DateSelected,
                IsStartDateSelectionInProgress = _bindingContext.IsStartDateSelectionInProgress
            };

            _calendarView = calendarView;

            // The "SelectedDate" path resolves against the BindingContext the control inherits
            // once it is in the layout, so SetValue seeds the current date right away.
            _calendarView.SetBinding(Calendar.SelectedDateProperty, "SelectedDate");
            _calendarView.SetValue(Calendar.SelectedDateProperty, _bindingContext.SelectedDate);

            _calendarView.SetBinding(Calendar.SpecialDatesProperty, "SpecialDates");

            // Hooked before rendering starts so the completion event cannot be missed.
            _calendarView.RenderCalendarComplete += CalendarView_RenderCalendarComplete;

            _calendarView.StartCalendarRendering();

            Device.BeginInvokeOnMainThread(() =>
            {                
                // If the page disappeared or another calendar was built meanwhile, _calendarView
                // no longer points to this instance and it is not added.
                if (_calendarView == calendarView)
                    CalendarStackLayout.Children.Add(calendarView);
            });

            // All work above is synchronous, so the returned task is already complete with true.
            return Task.FromResult(true);
        }
    }
}
