// Part of the Xamarin.Forms.Platform.Android stand-in: what a renderer is to the platform.

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows an element in a native view.
    /// </summary>
    public interface IVisualElementRenderer : IRegisterable
    {
        /// <summary>
        /// The element shown.
        /// </summary>
        VisualElement Element { get; }

        /// <summary>
        /// The native view that shows it.
        /// </summary>
        global::Android.Views.View View { get; }

        /// <summary>
        /// Shows <paramref name="element"/>.
        /// </summary>
        void SetElement(VisualElement element);
    }
}
