namespace SyreRa.Components.Android
{
    /// <summary>
    /// Start-up hook of the Android components, called by PlatformInitializer once the platform
    /// services are registered.
    /// </summary>
    public static class RendererInitializer
    {
        /// <summary>
        /// Readies the components' renderers. They register through their ExportRenderer
        /// attributes, which Forms.Init reads from the loaded assemblies, and need no other
        /// setting up, so the body is empty.
        /// </summary>
        public static void Init()
        {
        }
    }
}
