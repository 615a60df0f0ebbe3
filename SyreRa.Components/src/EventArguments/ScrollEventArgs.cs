/*
 * Event payload that carries one flag saying whether scrolling is in progress.
 */
using System;

namespace SyreRa.Components.EventArguments
{
    public class ScrollEventArgs : EventArgs
    {
        public bool IsScrolling { get; }

        public ScrollEventArgs(bool isScrolling)
        {
            IsScrolling = isScrolling;
        }
    }
}
