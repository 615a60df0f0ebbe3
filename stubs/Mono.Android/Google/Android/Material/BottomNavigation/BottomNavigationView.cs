// Stand-in for Google.Android.Material.BottomNavigation.BottomNavigationView (Xamarin.Google.Android.Material):
// the bottom tab bar.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Google.Android.Material.BottomNavigation
{
    /// <summary>
    /// A bar of tabs at the bottom of the screen. A run taps a tab by setting
    /// <see cref="SelectedItemId"/>: a tab not yet selected goes to the selected listener, the one
    /// already selected to the reselected listener.
    /// </summary>
    public class BottomNavigationView : ViewGroup
    {
        private readonly List<MenuItem> _items = new List<MenuItem>();
        private int _selectedItemId;
        private IOnNavigationItemSelectedListener _selectedListener;
        private IOnNavigationItemReselectedListener _reselectedListener;

        /// <summary>
        /// An empty bar in <paramref name="context"/>.
        /// </summary>
        public BottomNavigationView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The ids of the tabs, in order.
        /// </summary>
        public IEnumerable<int> ItemIds
        {
            get
            {
                foreach (MenuItem item in _items)
                {
                    yield return item.ItemId;
                }
            }
        }

        /// <summary>
        /// The selected tab's id; setting it taps that tab.
        /// </summary>
        public int SelectedItemId
        {
            get => _selectedItemId;
            set
            {
                MenuItem item = _items.Find(candidate => candidate.ItemId == value);
                if (item == null)
                {
                    return;
                }

                if (value == _selectedItemId)
                {
                    _reselectedListener?.OnNavigationItemReselected(item);
                }
                else if (_selectedListener == null || _selectedListener.OnNavigationItemSelected(item))
                {
                    _selectedItemId = value;
                }
            }
        }

        /// <summary>
        /// Sets who is told of a tap on a tab not yet selected.
        /// </summary>
        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener)
        {
            _selectedListener = listener;
        }

        /// <summary>
        /// Sets who is told of a tap on the tab already selected.
        /// </summary>
        public void SetOnNavigationItemReselectedListener(IOnNavigationItemReselectedListener listener)
        {
            _reselectedListener = listener;
        }

        internal void SetItems(int count, int selectedItemId)
        {
            _items.Clear();
            for (int i = 0; i < count; i++)
            {
                _items.Add(new MenuItem(i));
            }

            _selectedItemId = selectedItemId;
        }

        /// <summary>
        /// Told of a tap on a tab not yet selected.
        /// </summary>
        public interface IOnNavigationItemSelectedListener
        {
            /// <summary>
            /// Returns true to select <paramref name="item"/>.
            /// </summary>
            bool OnNavigationItemSelected(IMenuItem item);
        }

        /// <summary>
        /// Told of a tap on the tab already selected.
        /// </summary>
        public interface IOnNavigationItemReselectedListener
        {
            /// <summary>
            /// <paramref name="item"/> was tapped again.
            /// </summary>
            void OnNavigationItemReselected(IMenuItem item);
        }

        private sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId)
            {
                ItemId = itemId;
            }

            public int ItemId { get; }
        }
    }
}
