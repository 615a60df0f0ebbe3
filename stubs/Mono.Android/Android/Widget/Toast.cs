// Stand-in for Android.Widget.Toast (Mono.Android): a short message over the screen.
using System.Collections.Generic;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A toast. Each one shown is kept in <see cref="Shown"/>.
    /// </summary>
    public sealed class Toast : Java.Lang.Object
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        /// <summary>
        /// Every toast shown, oldest first.
        /// </summary>
        public static List<Toast> Shown { get; } = new List<Toast>();

        /// <summary>
        /// The message.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// How long it stays.
        /// </summary>
        public ToastLength Duration { get; }

        /// <summary>
        /// Whether it was taken down early.
        /// </summary>
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// A toast showing <paramref name="text"/>, not yet shown.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        /// <summary>
        /// Shows it.
        /// </summary>
        public void Show()
        {
            lock (Shown)
            {
                Shown.Add(this);
            }
        }

        /// <summary>
        /// Takes it down.
        /// </summary>
        public void Cancel()
        {
            IsCancelled = true;
        }
    }
}
