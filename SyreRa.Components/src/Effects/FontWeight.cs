/*
 * Attached FontWeight property that switches the FontWeightEffect on a view. A change on anything
 * that is not a View is ignored. A null or empty value removes the first FontWeightEffect found in
 * the view's Effects. Any other string adds a new FontWeightEffect. GetFontWeight and
 * SetFontWeight are the standard accessors, letting XAML set the value as an attached property.
 */
using System.Linq;
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public static class FontWeight
    {
        /// <summary>
        /// Default is null and the binding is one-way; every change goes through
        /// OnFontWeightChanged.
        /// </summary>
        public static readonly BindableProperty FontWeightProperty = BindableProperty.CreateAttached("FontWeight", typeof(string), typeof(FontWeight), null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnFontWeightChanged);

        static void OnFontWeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
            {
                return;
            }

            var newValueString = newValue as string;

            if (string.IsNullOrEmpty(newValueString))
            {
                var toRemove = view.Effects.FirstOrDefault(e => e is FontWeightEffect);
                if (toRemove != null)
                {
                    view.Effects.Remove(toRemove);
                }
            }
            else
            {
                view.Effects.Add(new FontWeightEffect());
            }
        }

        public static string GetFontWeight(BindableObject view)
        {
            return (string)view.GetValue(FontWeightProperty);
        }

        public static void SetFontWeight(BindableObject view, string value)
        {
            view.SetValue(FontWeightProperty, value);
        }
    }
}
