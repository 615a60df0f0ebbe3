using Xamarin.Forms;

namespace SyreRa.Components.Buttons
{
    /// <summary>
    /// Button used for the search bar's Cancel and Filter actions; the distinct type lets styles
    /// target it.
    /// </summary>
    public class EnhancedButton : Button
    {
    }
}
