// Part of the Xamarin.Forms.Platform.Android stand-in: creates the renderers registered for the
// elements on screen.
using System.Runtime.CompilerServices;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Keeps each element's renderer. As on the platform, an element whose type (or a base type)
    /// has a renderer registered through <see cref="ExportRendererAttribute"/> gets that renderer,
    /// created with the activity's context; the renderer's view is laid out where the element is.
    /// </summary>
    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>
        /// The renderer of <paramref name="bindable"/>, or null when it has none.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => Renderers.TryGetValue(bindable, out IVisualElementRenderer renderer) ? renderer : null;

        internal static void CreateRenderer(VisualElement element, Context context)
        {
            if (GetRenderer(element) != null || Registrar.Registered.GetHandlerType(element.GetType()) == null)
            {
                return;
            }

            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            Renderers.Add(element, renderer);
            renderer.SetElement(element);
            element.SizeChanged += (sender, e) => Layout(renderer);
            Layout(renderer);
        }

        private static void Layout(IVisualElementRenderer renderer)
        {
            Rectangle bounds = renderer.Element.Bounds;
            double scale = Device.Info.ScalingFactor;
            renderer.View.Layout((int)(bounds.X * scale), (int)(bounds.Y * scale), (int)(bounds.Right * scale), (int)(bounds.Bottom * scale));
        }
    }
}
