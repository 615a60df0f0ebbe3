/*
 * A Frame subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Layouts
{
    public class CustomFrame : Frame
    {
        public CustomFrame() : base()
        {

        }
    }
}
