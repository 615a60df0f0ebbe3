using SyreRa.Components.Android.Interfaces;

namespace SyreRa.Components.Android.Renderers.Web
{
    /// <summary>
    /// The web views' file picker, registered as the single <see cref="IWebViewPickerControl"/>.
    /// </summary>
    public class WebViewPickerControl : IWebViewPickerControl
    {
    }
}
