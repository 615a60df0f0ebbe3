// Stand-in for Xamarin.CommunityToolkit.UI.Views.Expander: a header that shows or hides its content
// when tapped (no animation; the animation lengths and easings are kept only).
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Shows a header, and below it the content while expanded.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        /// <summary>Backs <see cref="Header"/>.</summary>
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, propertyChanged: OnHeaderChanged);

        /// <summary>Backs <see cref="Content"/>.</summary>
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null, propertyChanged: OnPartChanged);

        /// <summary>Backs <see cref="IsExpanded"/>.</summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: OnPartChanged);

        /// <summary>Backs <see cref="ExpandAnimationLength"/>.</summary>
        public static readonly BindableProperty ExpandAnimationLengthProperty =
            BindableProperty.Create(nameof(ExpandAnimationLength), typeof(uint), typeof(Expander), 250u);

        /// <summary>Backs <see cref="CollapseAnimationLength"/>.</summary>
        public static readonly BindableProperty CollapseAnimationLengthProperty =
            BindableProperty.Create(nameof(CollapseAnimationLength), typeof(uint), typeof(Expander), 250u);

        /// <summary>Backs <see cref="ExpandAnimationEasing"/>.</summary>
        public static readonly BindableProperty ExpandAnimationEasingProperty =
            BindableProperty.Create(nameof(ExpandAnimationEasing), typeof(Easing), typeof(Expander), null);

        /// <summary>Backs <see cref="CollapseAnimationEasing"/>.</summary>
        public static readonly BindableProperty CollapseAnimationEasingProperty =
            BindableProperty.Create(nameof(CollapseAnimationEasing), typeof(Easing), typeof(Expander), null);

        private readonly TapGestureRecognizer _headerTap;

        /// <summary>
        /// Creates an empty, collapsed expander.
        /// </summary>
        public Expander()
        {
            Spacing = 0;
            _headerTap = new TapGestureRecognizer();
            _headerTap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        /// <summary>The view that is always shown; tapping it toggles <see cref="IsExpanded"/>.</summary>
        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>The view shown below the header while expanded.</summary>
        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>Whether the content is shown.</summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>Length of the expand animation in milliseconds.</summary>
        public uint ExpandAnimationLength
        {
            get => (uint)GetValue(ExpandAnimationLengthProperty);
            set => SetValue(ExpandAnimationLengthProperty, value);
        }

        /// <summary>Length of the collapse animation in milliseconds.</summary>
        public uint CollapseAnimationLength
        {
            get => (uint)GetValue(CollapseAnimationLengthProperty);
            set => SetValue(CollapseAnimationLengthProperty, value);
        }

        /// <summary>Easing of the expand animation.</summary>
        public Easing ExpandAnimationEasing
        {
            get => (Easing)GetValue(ExpandAnimationEasingProperty);
            set => SetValue(ExpandAnimationEasingProperty, value);
        }

        /// <summary>Easing of the collapse animation.</summary>
        public Easing CollapseAnimationEasing
        {
            get => (Easing)GetValue(CollapseAnimationEasingProperty);
            set => SetValue(CollapseAnimationEasingProperty, value);
        }

        private static void OnHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            (oldValue as View)?.GestureRecognizers.Remove(expander._headerTap);
            (newValue as View)?.GestureRecognizers.Add(expander._headerTap);
            expander.Rebuild();
        }

        private static void OnPartChanged(BindableObject bindable, object oldValue, object newValue) =>
            ((Expander)bindable).Rebuild();

        /// <summary>
        /// Shows the header, and the content below it while expanded.
        /// </summary>
        private void Rebuild()
        {
            Children.Clear();
            if (Header != null)
            {
                Children.Add(Header);
            }

            if (Content != null && IsExpanded)
            {
                Children.Add(Content);
            }
        }
    }
}
