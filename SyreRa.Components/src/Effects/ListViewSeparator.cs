/*
 * Attached SeparatorMargin property that keeps at most one ListViewSeparatorEffect on a view.
 * Changes on non-View bindables are ignored.
 */
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public static class ListViewSeparator
    {
        public static readonly BindableProperty SeparatorMarginProperty =
            BindableProperty.CreateAttached("SeparatorMargin",
                typeof(Thickness),
                typeof(Thickness),
                default(Thickness),
                BindingMode.OneWay,
                propertyChanged: OnSeparatorMarginChanged);

        private static void OnSeparatorMarginChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            // A value that is not a Thickness, such as null, removes the first separator effect. A
            // Thickness value adds the effect only when none is attached, so repeated changes do
            // not stack copies.
            if (bindable is View view == false) return;

            if (newValue is Thickness == false)
            {
                var toRemove = view.Effects.FirstOrDefault(e => e is ListViewSeparatorEffect);
                if (toRemove != null) view.Effects.Remove(toRemove);
            }
            else if (!view.Effects.Any(e => e is ListViewSeparatorEffect))
                view.Effects.Add(new ListViewSeparatorEffect());
        }

        public static Thickness GetSeparatorMargin(BindableObject view)
        {
            return (Thickness)view.GetValue(SeparatorMarginProperty);
        }

        public static void SetSeparatorMargin(BindableObject view, Thickness value)
        {
            view.SetValue(SeparatorMarginProperty, value);
        }
    }
}
