// Stand-in for Android.Views.ViewGroup (Mono.Android): a view that holds other views.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view with children.
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        /// <summary>
        /// An empty group in <paramref name="context"/>.
        /// </summary>
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// How many children the group has.
        /// </summary>
        public int ChildCount => _children.Count;

        /// <summary>
        /// The child at <paramref name="index"/>, or null when there is none.
        /// </summary>
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        /// <summary>
        /// Adds a child at the end.
        /// </summary>
        public void AddView(View child) => _children.Add(child);
    }
}
