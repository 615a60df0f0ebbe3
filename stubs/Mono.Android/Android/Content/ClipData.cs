// Stand-in for Android.Content.ClipData (Mono.Android): clipboard content, or the items a picker returns.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// A labelled list of items, each text or a URI.
    /// </summary>
    public sealed class ClipData : Java.Lang.Object
    {
        private readonly List<Item> _items = new List<Item>();

        private ClipData(string label, Item item)
        {
            Label = label;
            _items.Add(item);
        }

        /// <summary>
        /// The label shown for the clip.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// How many items the clip holds.
        /// </summary>
        public int ItemCount => _items.Count;

        /// <summary>
        /// A clip of plain text.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new Item(text));

        /// <summary>
        /// A clip of one URI.
        /// </summary>
        public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(label, new Item(uri));

        /// <summary>
        /// Adds an item.
        /// </summary>
        public void AddItem(Item item) => _items.Add(item);

        /// <summary>
        /// The item at <paramref name="index"/>.
        /// </summary>
        public Item GetItemAt(int index) => _items[index];

        /// <summary>
        /// One item of a clip.
        /// </summary>
        public sealed class Item : Java.Lang.Object
        {
            /// <summary>
            /// An item of text.
            /// </summary>
            public Item(string text)
            {
                Text = text;
            }

            /// <summary>
            /// An item naming a URI.
            /// </summary>
            public Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            /// <summary>
            /// The text, or null for a URI item.
            /// </summary>
            public string Text { get; }

            /// <summary>
            /// The URI, or null for a text item.
            /// </summary>
            public Android.Net.Uri Uri { get; }
        }
    }
}
