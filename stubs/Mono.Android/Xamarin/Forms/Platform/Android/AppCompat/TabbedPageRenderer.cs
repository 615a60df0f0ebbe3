// Stand-in for Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer (Xamarin.Forms.Platform.Android):
// the native view of a TabbedPage.
using Android.Content;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>
    /// Renders a <see cref="TabbedPage"/>. With the toolbar placed at the bottom, its view group
    /// holds a <see cref="BottomNavigationView"/> with one tab per child page; tapping a tab makes
    /// that page current. The platform creates it for the page and lays it out.
    /// </summary>
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>, BottomNavigationView.IOnNavigationItemSelectedListener
    {
        private BottomNavigationView _bottomNavigationView;

        /// <summary>
        /// A renderer in <paramref name="context"/>.
        /// </summary>
        public TabbedPageRenderer(Context context) : base(context)
        {
        }

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            if (e.OldElement != null)
            {
                e.OldElement.CurrentPageChanged -= OnCurrentPageChanged;
                e.OldElement.PagesChanged -= OnCurrentPageChanged;
            }

            Element.CurrentPageChanged += OnCurrentPageChanged;
            Element.PagesChanged += OnCurrentPageChanged;
            if (_bottomNavigationView == null &&
                PlatformConfiguration.AndroidSpecific.TabbedPage.GetToolbarPlacement(Element) == ToolbarPlacement.Bottom)
            {
                _bottomNavigationView = new BottomNavigationView(Context);
                _bottomNavigationView.SetOnNavigationItemSelectedListener(this);
                AddView(_bottomNavigationView);
            }

            UpdateTabs();
        }

        bool BottomNavigationView.IOnNavigationItemSelectedListener.OnNavigationItemSelected(IMenuItem item)
        {
            Element.CurrentPage = Element.Children[item.ItemId];
            return true;
        }

        private void OnCurrentPageChanged(object sender, System.EventArgs e)
        {
            UpdateTabs();
        }

        private void UpdateTabs()
        {
            _bottomNavigationView?.SetItems(Element.Children.Count, Element.Children.IndexOf(Element.CurrentPage));
        }
    }
}
