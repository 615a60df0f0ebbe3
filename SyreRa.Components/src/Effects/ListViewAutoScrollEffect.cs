/*
 * Attached OverlayVisual property whose owner type is ConversationListViewAutoScrollEffect. When
 * it changes on a View, a ConversationListViewAutoScrollEffect is added to that view's Effects.
 * Non-View bindables are ignored. The stored VisualElement can be read back through
 * GetOverlayVisual.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public static class ListViewAutoScrollEffect
    {
        public static readonly BindableProperty OverlayVisualProperty =
            BindableProperty.CreateAttached("OverlayVisual",
                typeof(VisualElement),
                typeof(ConversationListViewAutoScrollEffect),
                null,
                BindingMode.OneWay,
                propertyChanged: OnOverlayChanged);

        private static void OnOverlayChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            if (bindable is View view == false) return;
            view.Effects.Add(new ConversationListViewAutoScrollEffect());
        }

        public static VisualElement GetOverlayVisual(BindableObject view)
        {
            return (VisualElement)view.GetValue(OverlayVisualProperty);
        }

        public static void SetOverlayVisual(BindableObject view, VisualElement value)
        {
            view.SetValue(OverlayVisualProperty, value);
        }
    }
}
