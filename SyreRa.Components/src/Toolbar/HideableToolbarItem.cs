/*
 * Shows or hides a toolbar item by adding it to or removing it from its parent ContentPage's
 * ToolbarItems, with the edit queued on the main thread. Changes to IsVisible and the setting of a
 * parent both go through OnIsVisibleChanged.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;

namespace SyreRa.Components.Toolbar
{
    public class HideableToolbarItem : ToolbarItem
    {
        /// <summary>
        /// Defaults to false, so an item placed on a page without setting IsVisible removes itself
        /// once its parent is set.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), false, BindingMode.OneWay, null, OnIsVisibleChanged);

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public ContentPage ParentalContentPage { get; private set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            ParentalContentPage = Parent as ContentPage;
            // Changes made before a parent existed returned early, so this brings the toolbar in
            // line with the current value.
            OnIsVisibleChanged(this, !IsVisible, IsVisible);
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var target = (bindable as HideableToolbarItem);
            if (target.IsNull()) return;

            var contentPage = target.ParentalContentPage;

            if (contentPage is null || newvalue is null) return;

            var toolbarListItems = contentPage.ToolbarItems;

            // The Contains checks prevent adding the item twice or removing it when absent.
            if ((bool)newvalue && !toolbarListItems.Contains(target))
                Device.BeginInvokeOnMainThread(() => toolbarListItems.Add(target));
            else if (!((bool)newvalue) && toolbarListItems.Contains(target))
                Device.BeginInvokeOnMainThread(() => toolbarListItems.Remove(target));
        }
    }
}
