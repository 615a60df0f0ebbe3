// Stand-in for Android.Views.View (Mono.Android): a box on screen.
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view; laying it out places it and tells <see cref="OnLayout"/>.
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
    }
}
