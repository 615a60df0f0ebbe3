/*
 * Extends ListView with two two-way bindable values, AtStartOfList and LastScrollDirection, from
 * which ShouldShowSearchBar is derived. Setting either value raises a change notice for
 * ShouldShowSearchBar. Its getter shows the bar at the start of the list or after a scroll towards
 * the start, and keeps the last answer for 250 ms so that quick flips are ignored.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

namespace SyreRa.Components.ListViews
{
    public class CustomListView : ListView
    {
        public static readonly BindableProperty AtStartOfListProperty = BindableProperty.Create(nameof(AtStartOfList), typeof(bool), typeof(CustomListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty LastScrollDirectionProperty = BindableProperty.Create(nameof(LastScrollDirection), typeof(string), typeof(CustomListView), null, BindingMode.TwoWay);

        /// <summary>
        /// These are the expected values of LastScrollDirection, but only ScrollToStart is compared
        /// in this class.
        /// </summary>
        public const string NoPreviousScroll = "None";
        public const string ScrollToStart = "Towards start";
        public const string ScrollToEnd = "Towards end";

        public bool AtStartOfList
        {
            get => (bool)GetValue(AtStartOfListProperty);
            set
            {
                SetValue(AtStartOfListProperty, value);
                OnPropertyChanged(nameof(ShouldShowSearchBar));
            }
        }

        public string LastScrollDirection
        {
            get => (string)GetValue(LastScrollDirectionProperty);
            set
            {
                SetValue(LastScrollDirectionProperty, value);
                OnPropertyChanged(nameof(ShouldShowSearchBar));
            }
        }

        /// <summary>
        /// This is null until ShouldShowSearchBar is first read, so the first read returns the
        /// freshly computed value.
        /// </summary>
        private bool? _lastShowValue;
        private DateTime _nextShowChange;

        public bool ShouldShowSearchBar
        {
            get
            {
                var showSearchBar = AtStartOfList || LastScrollDirection == ScrollToStart;

                // A new answer is accepted only after the hold time has passed. For example, a
                // flip 100 ms after the last change returns the old value and leaves both the
                // stored value and the deadline unchanged.
                if (_lastShowValue == null || (_lastShowValue.Value != showSearchBar && _nextShowChange < DateTime.Now))
                {
                    _lastShowValue = showSearchBar;
                    _nextShowChange = DateTime.Now.AddMilliseconds(250);
                    return showSearchBar;
                }
                else
                {
                    return _lastShowValue.Value;
                }
            }
        }
    }
}
