using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyreRa.Core.Entities.Resources;

namespace SyreRa.Tests.Jobs.Auth
{
    /// <summary>
    /// Waiting for what a job shows, and the texts it shows.
    /// </summary>
    internal static class Poll
    {
        /// <summary>
        /// The dialogs shown so far, as "title: message".
        /// </summary>
        public static System.Collections.Generic.List<string> Dialogs => ((UserDialogs)UserDialogs.Instance).Shown;

        /// <summary>
        /// The view model a page shows (its content's binding context).
        /// </summary>
        public static T Vm<T>(Xamarin.Forms.Page page) => (T)((SyreRa.UI.Entities.Interfaces.IBaseAppView)page).Model;

        /// <summary>
        /// The app's text for a key.
        /// </summary>
        public static string T(string key) => TranslateHelper.GetValue(CultureInfo.CurrentUICulture, key);

        /// <summary>
        /// Waits until the condition holds; fails after the given seconds.
        /// </summary>
        public static Task Until(Func<bool> condition, string what, int seconds = 20) => AppRun.Until(condition, what, seconds);

        /// <summary>
        /// Waits until the dialog with the title and message keys was shown.
        /// </summary>
        public static Task UntilDialog(string titleKey, string messageKey) =>
            Until(() => Dialogs.ToList().Contains(T(titleKey) + ": " + T(messageKey)), titleKey + ": " + messageKey + " (shown: " + string.Join(" / ", Dialogs) + ")");
    }
}
