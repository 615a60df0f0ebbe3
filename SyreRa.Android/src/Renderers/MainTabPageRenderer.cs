/*
 * Renders MainTabPage so that tapping the already selected bottom tab pops that tab's navigation
 * stack back to its root. After each layout, until it succeeds, it searches the native view tree
 * for the BottomNavigationView and registers itself as its reselection listener.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using SyreRa.Android.Renderers;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(MainTabPage), typeof(MainTabPageRenderer))]

namespace SyreRa.Android.Renderers
{
    public class MainTabPageRenderer : TabbedPageRenderer, BottomNavigationView.IOnNavigationItemReselectedListener
    {
        /// <summary>
        /// This flag is set only once the listener is registered, so the tree search repeats on
        /// every layout until the bottom bar is found.
        /// </summary>
        private bool _isShiftModeSet;

        public MainTabPageRenderer(Context context) : base(context)
        {
        }

        public void OnNavigationItemReselected(IMenuItem item)
        {
            Device.BeginInvokeOnMainThread(() => Element?.CurrentPage?.Navigation?.PopToRootAsync());
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            try
            {
                if (!_isShiftModeSet)
                {
                    // SingleOrDefault throws when more than one bottom bar exists. The exception
                    // is logged, and the flag stays unset for the next layout.
                    var bottomNav = GetAllChildViews(ViewGroup).SingleOrDefault(x => x is BottomNavigationView) as BottomNavigationView;

                    if (bottomNav != null)
                    {
                        bottomNav.SetOnNavigationItemReselectedListener(this);
                        _isShiftModeSet = true;
                    }
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine($"Error setting ShiftMode: {exception}");
            }
        }

        private System.Collections.Generic.List<View> GetAllChildViews(View view)
        {
            // A view that is not a group returns itself, so a leaf child is added twice: once
            // directly and once from its own recursion. Distinct removes the copy; for example, a
            // group holding one TextView gives [tv, tv] and then [tv].
            if (!(view is ViewGroup vg)) return new System.Collections.Generic.List<View>() { view };

            var result = new System.Collections.Generic.List<View>();
            for (var i = 0; i < vg.ChildCount; i++)
            {
                var child = vg.GetChildAt(i);
                var viewList = new System.Collections.Generic.List<View>() { child };

                var descendants = GetAllChildViews(child);
                viewList.AddRange(descendants);

                result.AddRange(viewList);
            }
            return result.Distinct().ToList();
        }
    }
}
