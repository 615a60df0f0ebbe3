// Stand-in for Android.Views.View (Mono.Android): a box on screen.
using System;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view; laying it out places it and tells <see cref="OnLayout"/>. A run touches it with
    /// <see cref="PerformClick"/> and <see cref="PerformLongClick"/>, as a tap and a long press do.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private int _left;
        private int _top;
        private int _right;
        private int _bottom;

        /// <summary>
        /// A view in <paramref name="context"/>.
        /// </summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The context the view runs in.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Raised by a tap on the view.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Raised by a long press on the view.
        /// </summary>
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>
        /// A tap: tells the click listener; returns whether there was one.
        /// </summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// A long press: tells the long-click listener; returns whether it handled the press.
        /// </summary>
        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        /// <summary>
        /// Places the view at the given edges, in pixels relative to its parent.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != _left || t != _top || r != _right || b != _bottom;
            _left = l;
            _top = t;
            _right = r;
            _bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        /// <summary>
        /// Called when the view is placed; <paramref name="changed"/> tells whether its edges moved.
        /// </summary>
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// A long press; a listener that doesn't consume it sets <see cref="Handled"/> to false.
        /// </summary>
        public class LongClickEventArgs : EventArgs
        {
            /// <summary>
            /// Arguments whose press counts as handled when <paramref name="handled"/> is true.
            /// </summary>
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            /// <summary>
            /// Whether the listener consumed the press.
            /// </summary>
            public bool Handled { get; set; }
        }
    }
}
