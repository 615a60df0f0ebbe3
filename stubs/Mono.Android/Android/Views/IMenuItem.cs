// Stand-in for Android.Views.IMenuItem (Mono.Android): an item of a menu (e.g. a bottom-bar tab).
namespace Android.Views
{
    /// <summary>
    /// A menu item.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// The item's id.
        /// </summary>
        int ItemId { get; }
    }
}
