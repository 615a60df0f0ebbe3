using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.MainTabs.TimeClock;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.TimeClock
{
    /// <summary>
    /// The way a user reaches the time clock: sign in, tap the time clock tab.
    /// </summary>
    internal static class TimeClockOpen
    {
        public const string Sam = "sam@harborline.example";

        /// <summary>
        /// Signs in, taps the time clock tab and waits for the clock view to load.
        /// </summary>
        public static async Task<NewTimeClockViewModel> ClockAsync(AppRun run, string email = Sam, string password = "field-day")
        {
            var tabs = (MainTabPage)await run.SignInAsync<MainTabPage>(email, password);
            await UntilAsync(() => tabs.Children.Any(p => p is NavigationPage { RootPage: TimeClockLandingPage }));
            AppRun.OnMain(() => tabs.CurrentPage = tabs.Children.First(p => p is NavigationPage { RootPage: TimeClockLandingPage }));
            var landing = (TimeClockLandingPageViewModel)(await run.WaitForPageAsync<TimeClockLandingPage>()).Model;
            await UntilAsync(() => landing.TabsList.Count == 2);
            var clock = (NewTimeClockViewModel)landing.TabsList[0].TemplatedView.Model;
            await UntilAsync(() => (clock.LoadCompleted || clock.ShowErrorScreen) && !clock.IsBusy);
            if (clock.ShowErrorScreen)
            {
                // The local store, opened per call, can fail a first load while the other tabs
                // load. The user taps retry on the error screen.
                await TapAsync(clock.Retry);
                await UntilAsync(() => clock.LoadCompleted && !clock.IsBusy);
            }

            // The tabs' other loads go on for a moment; the local store takes one caller at a time.
            await Task.Delay(1500);
            Shown.Clear();
            return clock;
        }

        /// <summary>
        /// Waits for the page and gives its view model (the one its XAML binds as Model).
        /// </summary>
        public static async Task<T> ModelAsync<TPage, T>(AppRun run) where TPage : Page =>
            (T)((SyreRa.UI.Entities.Interfaces.IBaseAppView)await run.WaitForPageAsync<TPage>()).Model;

        /// <summary>
        /// Waits until the condition holds. The app changes its lists on its own threads while the
        /// condition reads them, so a read that meets a change counts as not yet.
        /// </summary>
        public static Task UntilAsync(Func<bool> condition, int seconds = 20) => AppRun.Until(() =>
        {
            try { return condition(); }
            catch (InvalidOperationException) { return false; }
        }, seconds: seconds);

        /// <summary>
        /// Taps the command's button once it is enabled: while the clock loads, its buttons ignore
        /// a tap.
        /// </summary>
        public static Task TapAsync(System.Windows.Input.ICommand command, object parameter = null) => AppRun.TapWhenEnabledAsync(command, parameter);

        /// <summary>
        /// Taps the button of the page under that id once it shows and is enabled.
        /// </summary>
        public static async Task TapButtonAsync(AppRun run, string automationId)
        {
            // Checked and tapped in one piece of main-thread work, so the button is still enabled
            // when the tap lands.
            await UntilAsync(() => AppRun.TapIf(() => run.Find(automationId) is Button button && button.IsEnabled && AppRun.Shows(button), () => run.Tap(automationId)));
        }

        /// <summary>
        /// What the app's dialogs showed ("title: message").
        /// </summary>
        public static System.Collections.Generic.List<string> Shown => ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).Shown;

        /// <summary>
        /// The stand-in server's entries of a user.
        /// </summary>
        public static JObject[] Entries(AppRun run, int userId) => Store(run).Where("timeEntries", e => (int?)e["UserId"] == userId).ToArray();

        /// <summary>
        /// The stand-in server's store.
        /// </summary>
        public static SyreRa.Api.Store Store(AppRun run) => (SyreRa.Api.Store)run.Server.Services.GetService(typeof(SyreRa.Api.Store));
    }
}
