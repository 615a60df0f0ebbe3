using Xamarin.Forms;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// One tab of a TabbedContentPage: the text of its header and the view it presents.
    /// </summary>
    public class TabItem
    {
        /// <summary>
        /// Creates a tab with its header text and the view it presents.
        /// </summary>
        public TabItem(string headerText, View content)
        {
            HeaderText = headerText;
            Content = content;
        }

        /// <summary>
        /// Gets the text shown in the tab's header.
        /// </summary>
        public string HeaderText { get; }

        /// <summary>
        /// Gets the view presented while the tab is current.
        /// </summary>
        public View Content { get; }

        /// <summary>
        /// Gets or sets whether the tab is the one presented.
        /// </summary>
        public bool IsCurrent { get; set; }
    }
}
