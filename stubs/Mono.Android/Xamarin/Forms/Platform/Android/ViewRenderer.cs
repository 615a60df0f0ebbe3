// Part of the Xamarin.Forms.Platform.Android stand-in: a renderer that shows its element in a
// native control.
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// A renderer whose view holds one native control, set by <see cref="SetNativeControl"/>.
    /// </summary>
    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        /// <summary>
        /// A renderer in <paramref name="context"/>.
        /// </summary>
        public ViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The native control.
        /// </summary>
        public TNativeView Control { get; private set; }

        /// <summary>
        /// Makes <paramref name="control"/> the native control.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }
}
