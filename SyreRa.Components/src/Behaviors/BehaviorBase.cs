using System;
using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Behavior that follows the binding context of the element it is attached to, so bindings set
    /// on the behavior (for example its Command) resolve like the element's own.
    /// </summary>
    /// <typeparam name="T">Type of element the behavior attaches to.</typeparam>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        /// <summary>
        /// The element the behavior is attached to, or null while detached.
        /// </summary>
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            BindingContext = null;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
