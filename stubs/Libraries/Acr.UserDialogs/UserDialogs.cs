// Stand-in for Acr.UserDialogs.UserDialogs: records each dialog shown and answers it from a queue a
// run fills; with the queue empty the user cancels (action sheet: the cancel text, confirm: false).
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The dialogs of the app.
    /// </summary>
    public class UserDialogs : IUserDialogs
    {
        /// <summary>
        /// The one instance the app uses.
        /// </summary>
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Answers for the next dialogs, in order: the button text for an action sheet, a bool for
        /// a confirm. Alerts take no answer.
        /// </summary>
        public Queue<object> Answers { get; } = new Queue<object>();

        /// <summary>
        /// Every dialog shown, oldest first, as "title: message" (an action sheet's message is its
        /// buttons, joined by " | ").
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// The button of each alert shown, oldest first.
        /// </summary>
        public List<string> AlertButtons { get; } = new List<string>();

        /// <inheritdoc/>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var answer = Show(title, string.Join(" | ", buttons));
            return Task.FromResult(answer as string ?? cancel);
        }

        /// <inheritdoc/>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            lock (Answers)
            {
                Shown.Add(title + ": " + message);
                AlertButtons.Add(okText);
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return Task.FromResult(Show(title, message) is true);
        }

        private object Show(string title, string message)
        {
            lock (Answers)
            {
                Shown.Add(title + ": " + message);
                return Answers.Count > 0 ? Answers.Dequeue() : null;
            }
        }
    }
}
