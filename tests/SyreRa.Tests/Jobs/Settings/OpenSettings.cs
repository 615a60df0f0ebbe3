using System;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Pages;
using SyreRa.UI.Pages.Settings;
using Xamarin.Forms;

namespace SyreRa.Tests.Jobs.Settings
{
    /// <summary>
    /// The way a user reaches the settings: signs in and taps the last tab (Settings, or More).
    /// </summary>
    internal static class OpenSettings
    {
        /// <summary>
        /// Waits (up to twenty seconds, as AppRun waits for a page) until <paramref name="done"/> holds.
        /// </summary>
        public static async Task UntilAsync(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) await Task.Delay(100);
        }

        /// <summary>
        /// Waits for a <typeparamref name="TPage"/> and gives its view model.
        /// </summary>
        public static async Task<TModel> PageAsync<TPage, TModel>(this AppRun run) where TPage : Page
            => (TModel)((IBaseAppView)await run.WaitForPageAsync<TPage>()).Model;

        public static async Task<AppSettingsPage> AsAsync(AppRun run, string email, string password)
        {
            await run.SignInAsync<MainTabPage>(email, password);
            return await TabAsync(run);
        }

        /// <summary>
        /// Taps the last tab of the main tabs on screen.
        /// </summary>
        public static async Task<AppSettingsPage> TabAsync(AppRun run)
        {
            var tabs = await run.WaitForPageAsync<MainTabPage>();
            for (int i = 0; i < 100 && !(tabs.Children.LastOrDefault() is NavigationPage { RootPage: AppSettingsPage }); i++) await Task.Delay(100);
            tabs.CurrentPage = tabs.Children.Last();
            return await run.WaitForPageAsync<AppSettingsPage>();
        }
    }
}
