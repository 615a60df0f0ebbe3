// Part of the Xamarin.Forms.Platform.Android stand-in: the base of the renderers.
using System.ComponentModel;
using Android.Content;
using Android.Views;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// A renderer whose native view is itself: it tells subclasses when its element changes
    /// (<see cref="OnElementChanged"/>) and when a property of the element does
    /// (<see cref="OnElementPropertyChanged"/>).
    /// </summary>
    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        /// <summary>
        /// A renderer in <paramref name="context"/>.
        /// </summary>
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The element shown.
        /// </summary>
        public TElement Element { get; private set; }

        /// <summary>
        /// The native view: the renderer itself.
        /// </summary>
        public ViewGroup ViewGroup => this;

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        /// <summary>
        /// Shows <paramref name="element"/>.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            TElement oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }

            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
            }

            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        /// <summary>
        /// The element shown changed.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        /// <summary>
        /// A property of the element changed.
        /// </summary>
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
