/*
 * Shows a time entry's details by listening for three view-model messages: map pins, history rows
 * and a toolbar refresh. OnAppearing subscribes to them and OnDisappearing unsubscribes before
 * clearing the map and history, so a hidden page gets no further updates. Each handler applies its
 * changes through Device.BeginInvokeOnMainThread, because the messages carry data the view model
 * prepared. The Model property supplies state such as MoveMapTo and CanEditTimeEntry, and it also
 * supplies the edit command.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.Components.Maps;
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using SyreRa.UI.Pages.MainTabs.TimeClock.Views;
using MvvmHelpers;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using SyreRa.Components.Extensions;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.MarkupExtensions;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class TimeEntryDetailsPage : BaseAppPage<ITimeEntryDetailsPageViewModel>
    {
        public TimeEntryDetailsPage()
        {
            InitializeComponent();
            // Marks the model busy and not loaded when the page is built, before any message has
            // arrived.
            Model.IsBusy = true;
            Model.LoadCompleted = false;
        }

        protected override void OnAppearing()
        {
            Model.ShowErrorScreen = false;
            MessagingCenter.Instance.Subscribe<TimeEntryDetailsPageViewModel, List<CustomPinDisplayModel>>(this, "PinsReady", (sender, args) =>
            {
                UpdatePins(args);
            });
            MessagingCenter.Instance.Subscribe<TimeEntryDetailsPageViewModel, List<TimeEntryHistoryDisplayModel>>(this, "HistoryReady", (sender, args) =>
            {
                InsertHistoryCells(args);
            });
            MessagingCenter.Instance.Subscribe<TimeEntryDetailsPageViewModel>(this, "UpdateTimeEntryDetailToolBar", (sender) =>
            {
                UpdateToolBarItems();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<TimeEntryDetailsPageViewModel, List<TimeEntryHistoryDisplayModel>>(this, "HistoryReady");
            MessagingCenter.Instance.Unsubscribe<TimeEntryDetailsPageViewModel, List<CustomPinDisplayModel>>(this, "PinsReady");
            MessagingCenter.Instance.Unsubscribe<TimeEntryDetailsPageViewModel>(this, "UpdateTimeEntryDetailToolBar");
            // Unsubscribing happens first, so no later message can refill the map or history after
            // this queued clear runs.
            Device.BeginInvokeOnMainThread(() =>
            {
                entryMap.CustomPins?.Clear();
                entryMap.Pins?.Clear();
                HistoryStackLayout.Children.Clear();
            });
        }

        void UpdatePins(List<CustomPinDisplayModel> pinModels)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The same CustomPin instances go into both CustomPins and Pins, which is why
                // OnDisappearing clears both collections.
                List<CustomPin> pins = pinModels.Select(p => p.ConvertToCustomPin()).ToList();
                entryMap.CustomPins = new ObservableRangeCollection<CustomPin>(pins);
                foreach (CustomPin pin in pins)
                {
                    entryMap.Pins.Add(pin);
                }

                // The map moves only when the view model has set a region; a default value keeps
                // the current view.
                if (Model.MoveMapTo != default) entryMap.MoveToRegion(Model.MoveMapTo);
            });
        }

        void InsertHistoryCells(List<TimeEntryHistoryDisplayModel> historyList)
        {
            // An empty list leaves the history already shown in place.
            if (historyList.Any())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Main-thread actions run in the order they are queued, so this clear runs
                    // before every add queued below.
                    HistoryStackLayout.Children.Clear();
                });

                foreach (TimeEntryHistoryDisplayModel history in historyList)
                {
                    // Each cell is built on the calling thread, and only adding it to the layout
                    // is marshalled to the main thread.
                    TimeEntryHistoryCell hCell = new TimeEntryHistoryCell(history);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HistoryStackLayout.Children.Add(hCell);
                    });
                }
            }
        }

        void UpdateToolBarItems()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The toolbar is rebuilt on every message, so the Edit item is present only while
                // CanEditTimeEntry is true.
                if (ToolbarItems.Any())
                {
                    ToolbarItems.Clear();
                }

                if (Model.CanEditTimeEntry && ToolbarItems.All(t => t.AutomationId != "editTimeEntryDetailToolBarItem"))
                {
                    ToolbarItems.Insert(0, new ToolbarItem { AutomationId = "editTimeEntryDetailToolBarItem", Command = Model.NavigateToEditEntry, Text = TranslateExtension.GetValue("Edit", false, false), Priority = 1, Order = ToolbarItemOrder.Primary});
                }

                // Requests a new layout pass after the toolbar items change.
                InvalidateMeasure();
            });
        }
    }
}
