/*
 * Picker subclass that adds no members or behaviour to Picker.
 */
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    public class BorderlessPicker : Picker
    {
        public BorderlessPicker()
        {
        }
    }
}
