/*
 * A ListView that raises Scrolled, carrying the scrolling flag in ScrollEventArgs, whenever
 * NotifyScrollChanged is called. The class does no scroll detection itself.
 */
using System;

using SyreRa.Components.EventArguments;

using Xamarin.Forms;

namespace SyreRa.Components.ListViews
{
    public class ScrollDetectingListView : ListView
    {
        public event EventHandler<ScrollEventArgs> Scrolled;

        public ScrollDetectingListView()
        {
        }

        public ScrollDetectingListView(ListViewCachingStrategy listViewCachingStrategy) : base(listViewCachingStrategy)
        {
        }

        public void NotifyScrollChanged(bool isScrolling)
        {
            Scrolled?.Invoke(this, new ScrollEventArgs(isScrolling));
        }
    }
}
