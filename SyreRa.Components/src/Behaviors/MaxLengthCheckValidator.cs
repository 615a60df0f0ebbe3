using Xamarin.Forms;

namespace SyreRa.Components.Behaviors
{
    /// <summary>
    /// Keeps an entry's text to <see cref="MaxLength"/> characters: longer text is cut back to that
    /// length as it is typed or set.
    /// </summary>
    public class MaxLengthCheckValidator : Behavior<Entry>
    {
        /// <summary>
        /// Most characters the entry keeps. Zero or less sets no limit.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MaxLength <= 0 || e.NewTextValue == null || e.NewTextValue.Length <= MaxLength)
                return;

            ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
        }
    }
}
