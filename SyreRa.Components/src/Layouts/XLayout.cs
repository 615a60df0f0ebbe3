using SyreRa.Components.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Layouts
{
    /// <summary>
    /// Attached layout shortcuts for views placed in XAML.
    /// </summary>
    public static class XLayout
    {
        /// <summary>
        /// Directions in which the view fills and expands into the space its parent gives it.
        /// </summary>
        public static readonly BindableProperty ExpandProperty = BindableProperty.CreateAttached("Expand", typeof(ExpandDirection), typeof(XLayout), ExpandDirection.None, propertyChanged: OnExpandChanged);

        /// <summary>
        /// Reads the directions a view expands in.
        /// </summary>
        public static ExpandDirection GetExpand(BindableObject view) => (ExpandDirection)view.GetValue(ExpandProperty);

        /// <summary>
        /// Sets the directions a view expands in.
        /// </summary>
        public static void SetExpand(BindableObject view, ExpandDirection value) => view.SetValue(ExpandProperty, value);

        private static void OnExpandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            // A direction that is not named keeps the options the view already has.
            var expand = (ExpandDirection)newValue;
            if (expand.HasFlag(ExpandDirection.Horizontal))
                view.HorizontalOptions = LayoutOptions.FillAndExpand;
            if (expand.HasFlag(ExpandDirection.Vertical))
                view.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
