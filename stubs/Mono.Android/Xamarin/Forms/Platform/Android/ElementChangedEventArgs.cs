// Part of the Xamarin.Forms.Platform.Android stand-in: a renderer's element changing.
using System;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The element a renderer showed and the one it shows now; either may be null.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        /// <summary>
        /// Arguments for a change from <paramref name="oldElement"/> to <paramref name="newElement"/>.
        /// </summary>
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        /// <summary>
        /// The element shown before.
        /// </summary>
        public TElement OldElement { get; }

        /// <summary>
        /// The element shown now.
        /// </summary>
        public TElement NewElement { get; }
    }
}
