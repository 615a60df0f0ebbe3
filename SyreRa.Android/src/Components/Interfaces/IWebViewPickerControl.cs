namespace SyreRa.Components.Android.Interfaces
{
    /// <summary>
    /// The file picker that web views open for an upload field. Registered by PlatformInitializer;
    /// nothing in the app asks it for anything, so it declares no members.
    /// </summary>
    public interface IWebViewPickerControl
    {
    }
}
