/*
 * Bindable AndroidSearchIconColor property that triggers search bar styling. Any change on a View
 * adds a SearchBarStylingEffect to that view's Effects. The default is the default Color.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public static class SearchBarStyling
    {
        public static readonly BindableProperty AndroidSearchIconColorProperty =
          BindableProperty.Create("AndroidSearchIconColor", typeof(Color), typeof(SearchBarStyling), default(Color), propertyChanged: OnAndroidSearchIconColorChanged);

        private static void OnAndroidSearchIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as View)?.Effects.Add(new SearchBarStylingEffect());
        }

        public static Color GetAndroidSearchIconColor(BindableObject view)
        {
            return (Color)view.GetValue(AndroidSearchIconColorProperty);
        }

        public static void SetAndroidSearchIconColor(BindableObject view, Color value)
        {
            view.SetValue(AndroidSearchIconColorProperty, value);
        }
    }
}
