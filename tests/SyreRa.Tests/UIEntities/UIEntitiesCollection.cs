using Xunit;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The view model tests set the app's container (CoreInitializer.Container), so they run
    /// alone.
    /// </summary>
    [CollectionDefinition("UIEntities", DisableParallelization = true)]
    public class UIEntitiesCollection
    {
    }
}
