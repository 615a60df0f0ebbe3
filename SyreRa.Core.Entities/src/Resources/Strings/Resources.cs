namespace SyreRa.Core.Entities.Resources.Strings
{
    /// <summary>
    /// Names the app's strings (Resources.resx beside this file, embedded under this type's full
    /// name) so that <see cref="TranslateHelper"/> can read them through a ResourceManager.
    /// </summary>
    public class Resources
    {
        private Resources()
        {
        }
    }
}
