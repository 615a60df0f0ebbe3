using System;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// List view whose pull-to-refresh can be turned off at the list itself: while
    /// <see cref="Refreshable"/> is false a pull ends at once, so the refresh spinner never stays
    /// up on a list that nothing reloads.
    /// </summary>
    public class InfiniteListView : ListView
    {
        /// <summary>
        /// True by default; false ends every pull-to-refresh as soon as it starts.
        /// </summary>
        public static readonly BindableProperty RefreshableProperty = BindableProperty.Create(nameof(Refreshable), typeof(bool), typeof(InfiniteListView), true);

        public InfiniteListView()
        {
            Refreshing += OnRefreshing;
        }

        /// <summary>
        /// Whether a pull-to-refresh stays running until the owner ends it.
        /// </summary>
        public bool Refreshable
        {
            get => (bool)GetValue(RefreshableProperty);
            set => SetValue(RefreshableProperty, value);
        }

        private void OnRefreshing(object sender, EventArgs e)
        {
            if (!Refreshable)
                EndRefresh();
        }
    }
}
