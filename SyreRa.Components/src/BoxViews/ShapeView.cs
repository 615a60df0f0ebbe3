using SyreRa.Components.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.BoxViews
{
    /// <summary>
    /// A filled shape with an outline colour, used for the count badges of
    /// <see cref="SyreRa.Components.Indicators.Indicators"/>. A circle takes half its width as
    /// corner radius; a rectangle keeps the corner radius it is given.
    /// </summary>
    public class ShapeView : BoxView
    {
        /// <summary>
        /// Colour of the outline.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(ShapeView), Color.Default);

        /// <summary>
        /// Outline drawn; a change redraws the shape.
        /// </summary>
        public static readonly BindableProperty ShapeTypeProperty = BindableProperty.Create(nameof(ShapeType), typeof(ShapeType), typeof(ShapeView), ShapeType.Circle, propertyChanged: OnShapeChanged);

        /// <summary>
        /// Flipped by callers after changing size or type, to ask for a redraw.
        /// </summary>
        public static readonly BindableProperty ToggleRedrawProperty = BindableProperty.Create(nameof(ToggleRedraw), typeof(bool), typeof(ShapeView), false, propertyChanged: OnShapeChanged);

        /// <summary>
        /// Colour of the outline.
        /// </summary>
        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        /// <summary>
        /// Outline drawn.
        /// </summary>
        public ShapeType ShapeType
        {
            get => (ShapeType)GetValue(ShapeTypeProperty);
            set => SetValue(ShapeTypeProperty, value);
        }

        /// <summary>
        /// Any change of this flag redraws the shape.
        /// </summary>
        public bool ToggleRedraw
        {
            get => (bool)GetValue(ToggleRedrawProperty);
            set => SetValue(ToggleRedrawProperty, value);
        }

        private static void OnShapeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var shape = (ShapeView)bindable;

            // A circle is a box whose corners are rounded by half its width.
            if (shape.ShapeType == ShapeType.Circle && shape.WidthRequest > 0)
                shape.CornerRadius = shape.WidthRequest / 2;

            shape.InvalidateMeasure();
        }
    }
}
