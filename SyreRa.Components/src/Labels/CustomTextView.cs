/*
 * Editor that takes its style and background colour from application resources when it is
 * constructed.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Labels
{
    public class CustomTextView : Editor
    {
        public CustomTextView()
        {
            Style = (Style)Application.Current!.Resources["FieldEditorStyle"];
            BackgroundColor = (Color)Application.Current.Resources["Color10"];
        }
    }
}
