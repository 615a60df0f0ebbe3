/*
 * Shows Android toasts and hides them after a set time by cancelling them from a delayed Handler
 * callback. The returned tasks complete as soon as the toast is shown, not when it disappears.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyreRa.Android.Platform;
using SyreRa.UI.Entities.Interfaces;

namespace SyreRa.Android.Platform
{
    public class ToastHelper : IToastHelper
    {
        private const int LongDelay = 4;
        private const int ShortDelay = 1;

        public async Task DisplayLongAlert(string message, double delay = LongDelay)
        {
            await DisplayToast(message, LongDelay);
        }

        public async Task DisplayShortAlert(string message)
        {
            await DisplayToast(message, ShortDelay);

        }

        /// <summary>
        /// A delay under 10 is taken as seconds and converted to milliseconds, so 4 becomes 4000;
        /// values of 10 or more are used as milliseconds unchanged.
        /// </summary>
        static Task DisplayToast(string message, int delay)
        {
            if (delay < 10)
            {
                delay = delay * 1000;
            }



            // Uses the long duration; the delayed Cancel below removes the toast after delay
            // milliseconds.
            var toast = Toast.MakeText(Application.Context, message, ToastLength.Long);
            // The Handler binds to the calling thread's Looper, so this must run on a thread that
            // has one, such as the main thread.
            var handler = new Handler(m =>
            {
                toast.Cancel();
            });
            toast.Show();
            handler.PostDelayed(() =>
            {
                toast.Cancel();
            }, delay);

            return Task.CompletedTask;
        }
    }
}
