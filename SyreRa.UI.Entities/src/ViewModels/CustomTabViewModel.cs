using SyreRa.UI.Entities.Interfaces;

namespace SyreRa.UI.Entities.ViewModels
{
    /// <summary>
    /// One tab of a tabbed screen: its header, its place among the tabs and the view it shows.
    /// </summary>
    public class CustomTabViewModel
    {
        /// <summary>
        /// Text of the tab header.
        /// </summary>
        public string TabHeader { get; set; }

        /// <summary>
        /// Zero-based place of the tab.
        /// </summary>
        public int TabPosition { get; set; }

        /// <summary>
        /// The view shown while the tab is selected, with its view model as Model.
        /// </summary>
        public IBaseAppView TemplatedView { get; set; }
    }
}
