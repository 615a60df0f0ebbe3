/*
 * An Editor that re-measures itself whenever its text changes, so it can grow with its content;
 * when ShouldApplyHeightRequestAsMinimum is set, it measures the natural height and falls back to
 * MinimumHeightRequest if the content is shorter.
 */
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    public class ExpandableNotesEditor : Editor
    {
        public bool ShouldApplyHeightRequestAsMinimum { get; set; }

        public ExpandableNotesEditor()
        {
            if (Device.RuntimePlatform == "Android")
            {
                Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
            }

            TextChanged += OnTextChanged;
        }
        ~ExpandableNotesEditor()
        {
            TextChanged -= OnTextChanged;
        }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var needs = NeedsInvalidateMeasure ();
            if (needs)
                this.InvalidateMeasure();
        }
        bool NeedsInvalidateMeasure ()
        {
            if (!ShouldApplyHeightRequestAsMinimum) return true;

            // Clearing the request to -1 lets Measure report the content's natural height, not the
            // fixed request.
            this.HeightRequest = -1;
            var request = Measure(Width, Height, MeasureFlags.None);
            // Taller content leaves HeightRequest at -1, so the editor grows.
            if (request.Request.Height > MinimumHeightRequest)
            {
                return true;
            }
            // Shorter content pins the height at the minimum, and the caller skips
            // InvalidateMeasure.
            this.HeightRequest = MinimumHeightRequest;
            return false;
        }
    }
}
