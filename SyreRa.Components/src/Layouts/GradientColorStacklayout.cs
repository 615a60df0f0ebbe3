/*
 * StackLayout that only carries start and end colours as plain, non-bindable properties; no code
 * here draws with them.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Layouts
{
    public class GradientColorStacklayout : StackLayout
    {
        public Color EndColor { get; set; }
        public Color StartColor { get; set; }

        public GradientColorStacklayout()
        {

        }
    }
}
