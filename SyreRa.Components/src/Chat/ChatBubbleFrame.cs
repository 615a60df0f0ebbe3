using Xamarin.Forms;

namespace SyreRa.Components.Chat
{
    /// <summary>
    /// Frame drawn as a speech bubble: its handle points to the author, at the bottom right for the
    /// current user's comments and at the top left otherwise.
    /// </summary>
    public class ChatBubbleFrame : Frame
    {
        /// <summary>
        /// Corner radius of the top-left corner, where the handle of another user's bubble sits.
        /// </summary>
        public static readonly BindableProperty TopLeftCornerRadiusProperty = BindableProperty.Create(nameof(TopLeftCornerRadius), typeof(float), typeof(ChatBubbleFrame), 0f);

        /// <summary>
        /// Length of the handle.
        /// </summary>
        public static readonly BindableProperty HandleLengthProperty = BindableProperty.Create(nameof(HandleLength), typeof(float), typeof(ChatBubbleFrame), 0f);

        /// <summary>
        /// True puts the handle at the bottom right, false at the top left.
        /// </summary>
        public static readonly BindableProperty HandleIsBottomRightProperty = BindableProperty.Create(nameof(HandleIsBottomRight), typeof(bool), typeof(ChatBubbleFrame), false);

        /// <summary>
        /// Fill colour inside the bubble's outline.
        /// </summary>
        public static readonly BindableProperty InnerColorProperty = BindableProperty.Create(nameof(InnerColor), typeof(Color), typeof(ChatBubbleFrame), Color.Default);

        /// <summary>
        /// Corner radius of the top-left corner.
        /// </summary>
        public float TopLeftCornerRadius
        {
            get => (float)GetValue(TopLeftCornerRadiusProperty);
            set => SetValue(TopLeftCornerRadiusProperty, value);
        }

        /// <summary>
        /// Length of the handle.
        /// </summary>
        public float HandleLength
        {
            get => (float)GetValue(HandleLengthProperty);
            set => SetValue(HandleLengthProperty, value);
        }

        /// <summary>
        /// True puts the handle at the bottom right, false at the top left.
        /// </summary>
        public bool HandleIsBottomRight
        {
            get => (bool)GetValue(HandleIsBottomRightProperty);
            set => SetValue(HandleIsBottomRightProperty, value);
        }

        /// <summary>
        /// Fill colour inside the bubble's outline.
        /// </summary>
        public Color InnerColor
        {
            get => (Color)GetValue(InnerColorProperty);
            set => SetValue(InnerColorProperty, value);
        }
    }
}
