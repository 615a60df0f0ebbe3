namespace SyreRa.Components.Android
{
    /// <summary>
    /// Start-up hook of the Android components, called by PlatformInitializer once the platform
    /// services are registered.
    /// </summary>
    public static class RendererInitializer
    {
        /// <summary>
        /// Readies the components' renderers. None of them needs setting up beyond this assembly
        /// being loaded, which calling this ensures, so the body is empty.
        /// </summary>
        public static void Init()
        {
        }
    }
}
